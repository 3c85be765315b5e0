// Stand-in for the Adjust SDK's com.adjust.sdk.Adjust: attribution that knows no device, so the ad id is empty.
namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static string getAdid()
        {
            return string.Empty;
        }
    }
}
