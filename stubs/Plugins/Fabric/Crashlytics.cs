// Stand-in for Fabric's Fabric.Crashlytics.Crashlytics: crash reporting that records nothing.
namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTrace)
        {
        }

        public static void SetUserName(string name)
        {
        }

        public static void SetUserIdentifier(string identifier)
        {
        }
    }
}
