/*
 * Lists five speed-up sources with implicit values 0 to 4. Reordering the members changes any
 * stored or compared number.
 */
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.Hero;

namespace CustomAssets.Scripts.ModelView.Ui.BackPack
{
    public enum SpeedUpSender
    {
        Commision,
        Building,
        LockRect,
        SoldierProduction,
        WoundedSoldier
    }
}
