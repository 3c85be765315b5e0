/*
 * Values start at 1, so the default value 0 matches no member.
 */
namespace CustomAssets.Scripts.View.Components
{
    public enum JumpType
    {
        OpenUi = 1,
        EarthScene = 2,
        HeroScene = 3,
        OpenUiWithParam = 4
    }
}
