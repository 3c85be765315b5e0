using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas
{
    /// <summary>
    /// The hero states that decide what a hero may be sent to do.
    /// </summary>
    public static class HeroUseState
    {
        /// <summary>
        /// Idle: neither marching, on a commission nor defending.
        /// </summary>
        public const HeroState Available = HeroState.Idle;
    }
}
