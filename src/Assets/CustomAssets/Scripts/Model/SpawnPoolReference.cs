/*
 * Holds the current spawn pool in a static field shared by every user of the class.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using PathologicalGames;

namespace Assets.CustomAssets.Scripts.Model
{
    public class SpawnPoolReference : NoObjSingleton<SpawnPoolReference>
    {
        public static SpawnPool Current;
    }
}
