/*
 * Building limits and timings; PackageDecorationPosition is a negative coordinate, which CityMap's
 * bounds checks would reject.
 */
namespace Assets.CustomAssets.Scripts.Model.ClientSync
{
    public static class ClientSyncConsts
    {
        public class Building
        {
            public const int MaxLevel = 30;
            public const int BaseFreeTime = 300;
            public const int PackageDecorationPosition = -1;
            public const int BuildingResourceRecMinTimeSeconds = 5;
        }
    }
}
