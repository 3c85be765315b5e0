using Assets.CustomAssets.Scripts.Foundation.Common;

namespace Assets.CustomAssets.Scripts.Foundation.Sound
{
    /// <summary>
    /// Whether background music and sound effects are switched on in the settings.
    /// </summary>
    public class SoundData : Singleton<SoundData>
    {
        public bool BgMusic { get; set; }

        public bool EffectMusic { get; set; }
    }
}
