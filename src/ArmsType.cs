/// <summary>
/// The arm a soldier belongs to: the soldier table's Type column; All stands for every arm.
/// </summary>
public enum ArmsType
{
    All = 0,
    Soldier = 1,
    Tank = 2,
    Machine = 3,
    Plane = 4
}
