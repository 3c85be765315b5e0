/*
 * Shows a player castle tile: picks one of four castle models from the castle level and caches
 * instances by that model id. SetName shows the player's nickname, a self flag and the castle
 * level.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class UserBuildingView : BuildingView
    {
        [SerializeField]
        protected List<GameObject> CastlePrefabList;

        /// <summary>
        /// Keyed by model id 1 to 4, so each castle model is instantiated at most once per view.
        /// </summary>
        private readonly Dictionary<long, GameObject> _models = new Dictionary<long, GameObject>();

        public Vector3 LocalPosition=new Vector3(0, 0.03f, 0);

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public override void Init(TilePointData wp)
        {
            base.Init(wp);
            foreach (var model in _models) model.Value.SetActive(false);
            // Model 1 is used when the point has no player info. Otherwise levels up to 5 give 1,
            // 6 to 10 give 2, 11 to 15 give 3 and higher give 4, so level 12 picks 3.
            int id = 1;
            if(wp.PlayerInfo != null)         
            {
                if(wp.PlayerInfo.CastleLevel <= 5)
                {
                    id = 1;
                }
                else if(wp.PlayerInfo.CastleLevel <= 10)
                {
                    id = 2;
                }
                else if (wp.PlayerInfo.CastleLevel <= 15)
                {
                    id = 3;
                }
                else
                {
                    id = 4;
                }
            }
            if (_models.ContainsKey(id)) _models[id].SetActive(true);
            else
            {
                // The id is one-based, so CastlePrefabList needs at least four entries in model
                // order.
                var tmp = Instantiate(CastlePrefabList[id - 1], transform, false);
                tmp.transform.localPosition = LocalPosition;
                _models.Add(id, tmp);
            }
        }

        public override void SetName()
        {
            if (_buildingName != null && ModelView.PointDataData.PlayerInfo != null)
            {
                int self = 0;
                // SetText receives 1 for the local player's castle and 0 for any other.
                if (WorldMapHelper.IsSelf(ModelView.PointDataData)) self = 1;
                _buildingName.SetText(ModelView.PointDataData.PlayerInfo.NickName, self);
                _buildingName.SetLevel(ModelView.PointDataData.PlayerInfo.CastleLevel);
            }
        }

    }
}
