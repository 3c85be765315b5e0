namespace Assets.CustomAssets.Scripts.Model
{
    /// <summary>
    /// A hero's type, as the hero tables number it; All stands for every type in a filter.
    /// </summary>
    public enum HeroType
    {
        All = 0,
        TypeOne = 1,
        TypeTwo = 2,
        TypeThr = 3,
        TypeFor = 4
    }
}
