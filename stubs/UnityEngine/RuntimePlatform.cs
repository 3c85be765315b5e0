// Stand-in for UnityEngine.RuntimePlatform: the platforms that the code tells apart, and the one it runs on here.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}
