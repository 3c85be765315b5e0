namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    /// <summary>
    /// What the world map's tap menu is for; each kind has its own delegate.
    /// </summary>
    public enum MENU_TYPE
    {
        NONE,
        LAND_COMMON,
        LAND_OBSTRUCT,
        MONSTER,
        RESOURCE_NONE,
        RESOURCE_MYSELF,
        RESOURCE_ENEMY,
        MYSELF,
        ENEMY,
        MARCH_MYSELF_SPY,
        MARCH_MYSELF_SPY_RETURN,
        MARCH_MYSELF_ATTACK,
        MARCH_MYSELF_ATTACK_RETURN,
        MARCH_ENEMY_ATTACK,
        MARCH_LINE
    }
}
