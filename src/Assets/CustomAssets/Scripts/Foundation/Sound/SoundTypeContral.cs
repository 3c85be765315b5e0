/*
 * Tells music sounds (0) from effect sounds (1).
 */
namespace Assets.CustomAssets.Scripts.Foundation.Sound
{
    public enum SoundTypeContral
    {
        MusicSoundType = 0,
        EffectSoundType = 1
    }
}
