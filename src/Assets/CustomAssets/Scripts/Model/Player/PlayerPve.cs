/*
 * Per-scene PvE progress record: scene id, best star count, pass flag and a list of passed ids.
 */
using System.Collections.Generic;

namespace Assets.CustomAssets.Scripts.Model.Player
{
    public class PlayerPve
    {
        public int MaxStar;
        public bool Passed;
        public List<int> PassIds;
        public int SceneId;

        public PlayerPve()
        {
        }
    }
}
