namespace Assets.CustomAssets.Scripts.View.PvpBattle.Pools
{
    /// <summary>
    /// The projectiles that ProjectilePool keeps, by the name of their prefab.
    /// </summary>
    public enum ProjectileType
    {
        Bullet,
        Missile,
        TankBullet
    }
}
