namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    /// <summary>
    /// A span of time that GlobalTimer keeps: its start in server seconds and its length.
    /// </summary>
    public class Timer
    {
        public float StartTs;

        public float Duration;
    }
}
