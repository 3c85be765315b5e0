using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle
{
    /// <summary>
    /// What a ProjectileLauncher asks of the one who carries it: where to shoot, how fast, and
    /// whether it faces its target.
    /// </summary>
    public interface ILauncherOwner
    {
        float ProjectileSpeed { get; }

        bool IsAimed();

        Vector3 GetTarget();

        long Id();
    }
}
