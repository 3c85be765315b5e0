/*
 * Shows a resource field tile: picks a model by point type, marks who is collecting there, and
 * caches model instances by name. Init hides all cached models, sets the model name on the config
 * from the point type, and toggles the self or enemy collect marker by comparing the host id with
 * the local player id. It then reactivates a cached model or creates one through AddResModel.
 * SetName shows only the field level, and the camera-move subscription follows the enable and
 * disable cycle.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.World;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class ResourceBuildingView : BuildingView
    {
        public GameObject CellHint;
        public GameObject InContactVfx;
        public GameObject ProtectedVfx;
        public GameObject GatherVfx;
        public GameObject GarrisonVfx;

        [Header("config")]
        public Color HintEnemy;
        public Color HintSelf;
        public Color HintNeutral;

        [SerializeField]
        protected GameObject SelfCollect;

        [SerializeField]
        protected GameObject EnemyCollect;

        public Sprite GarrisonIcon;

        private ResFieldStatusFlag _status;
        /// <summary>
        /// Created once on first use and reused, so tinting does not allocate a block on every
        /// call.
        /// </summary>
        private MaterialPropertyBlock _prop;
        private SpriteRenderer _hintRenderer;

        /// <summary>
        /// Keyed by model name, so each model is instantiated at most once per view.
        /// </summary>
        private readonly Dictionary<string, GameObject> _models = new Dictionary<string, GameObject>(); 
        public override void OnEnable()
        {
            base.OnEnable();

            // Unsubscribed in OnDisable so a disabled view gets no camera events.
            ChangePosPost.ChangePosAction += OnCameraPosChanged;
        }

        public override void OnDisable()
        {
            base.OnDisable();

            ChangePosPost.ChangePosAction -= OnCameraPosChanged;
        }
        private void OnCameraPosChanged()
        {
        }

        public override void Init(TilePointData wp)
        {
            base.Init(wp);
            foreach (var model in _models) model.Value.SetActive(false);
            var cfg =
                GdsManager.Instance.GetGds<GdsResourceField>().GetItemById(ModelView.PointDataData.ResData.CfgId);
            // The model name comes from the point type, not from the config, and the name is
            // written into the config object; any type other than Can, Oil or Tombarthite gets the
            // steel model.
            if (wp.Type == WorldPointType.PointtypeResourceCan) cfg.Model = "Model_Can_1";
            else if (wp.Type == WorldPointType.PointtypeResourceOil) cfg.Model = "Model_Oil_1";
            else if (wp.Type == WorldPointType.PointtypeResourceTombarthite) cfg.Model = "mine_9";
            else cfg.Model = "Model_Steel_1";
            // Both markers are reset first because the view is reused between points.
            SelfCollect.SetActive(false);
            EnemyCollect.SetActive(false);
            // A HostUUID of 0 shows neither marker; any other host is either the local player or
            // counted as an enemy.
            if (wp.HostUUID != 0 && wp.HostUUID == PlayerModel.PlayerData.Id)
            {
                SelfCollect.SetActive(true);
            }
            else if (wp.HostUUID != 0 && wp.HostUUID != PlayerModel.PlayerData.Id)
            {
                EnemyCollect.SetActive(true);

            }
            if (_models.ContainsKey(cfg.Model))
            {
                _models[cfg.Model].SetActive(true);
                // Returning here means _status is set only on the path that creates a new model.
                return;
            }
            else
            {
                AddResModel(cfg.Model);
            }
            _status = ResFieldStatusFlag.FIELD_GARRISON;

        }

        private void AddResModel(string model)
        {
            var prefab = FileUtil.GetFileFullPath(model);
            var o = Resources.Load(prefab);
            var obj = Instantiate(o, transform, false) as GameObject;
            // The offset is added to the world position after parenting, lifting the model 0.1
            // units above the tile.
            obj.transform.position += Vector3.up * 0.1f;
            _models.Add(model, obj);
        }

        private void SetHintColor(Color c)
        {
            if (_hintRenderer == null)
            {
                _hintRenderer = CellHint.GetComponent<SpriteRenderer>();
            }

            if (_prop == null)
            {
                _prop = new MaterialPropertyBlock();
            }

            // The current block is read first, so other per-renderer properties are kept while
            // only the tint changes, without making a material copy.
            _hintRenderer.GetPropertyBlock(_prop);
            _prop.SetColor("_TintColor", c);
            _hintRenderer.SetPropertyBlock(_prop);
        }

        private void HorizontalFace()
        {
        }

        public override void SetName()
        {
            // Unlike Init, this checks that ResData exists before reading its CfgId.
            if (_buildingName != null && ModelView.PointDataData.ResData != null)
            {
                var cfg =
                    GdsManager.Instance.GetGds<GdsResourceField>().GetItemById(ModelView.PointDataData.ResData.CfgId);
                if (cfg != null)
                {
                    _buildingName.SetText(string.Empty, 0);
                    _buildingName.SetLevel(cfg.Level);
                }
                else EDebug.Log("GdsEnemyField id not find CfgId=" + ModelView.PointDataData.ResData.CfgId);
            }
        }
    }
}
