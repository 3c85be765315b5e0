// Stand-in for the Play Games plug-in's native PlatformConfiguration: the type the game's IClientImpl names.
namespace GooglePlayGames.Native.PInvoke
{
    public abstract class PlatformConfiguration
    {
    }
}
