namespace CustomAssets.Scripts.View.Components
{
    /// <summary>
    /// Weapon kinds; from Pistol on, each value is the weapon type id of the tables.
    /// </summary>
    public enum WeaponListType
    {
        None = 0,
        Pistol = 1,
        Rifle = 2,
        Sniper = 3,
        MachineGun = 4,
        ShotGun = 5,
        All = 6
    }
}
