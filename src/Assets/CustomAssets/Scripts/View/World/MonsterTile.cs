/*
 * Shows a monster tile with one model per config model name, reusing instances across Init calls.
 * Init hides every cached model, looks up the enemy-field config for the monster's CfgId, then
 * reactivates the cached instance or loads, scales, rotates and caches a new one. SetName shows
 * only the level from the same config.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.World;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class MonsterTile : BuildingView
    {
        private readonly Dictionary<string, GameObject> _models = new Dictionary<string, GameObject>();

        public override void Init(TilePointData wp)
        {
            base.Init(wp);
            // The view can be re-initialised for a different monster, so every earlier model is
            // hidden before the right one is shown.
            foreach (var model in _models) model.Value.SetActive(false);

            var cfg = GdsManager.Instance.GetGds<GdsEnemyField>().GetItemById(ModelView.PointDataData.MonsterData.CfgId);
            if (_models.ContainsKey(cfg.Model))
            {
                _models[cfg.Model].SetActive(true);
            }
            else
            {
                // The model is loaded through Resources using the full path built from the
                // config's model name.
                var o = Resources.Load(FileUtil.GetFileFullPath(cfg.Model));
                var obj = Instantiate(o, transform, false) as GameObject;
                obj.transform.localScale = Vector3.one*0.15f;
                // The random yaw is applied only when the instance is created, so a reused model
                // keeps its earlier angle.
                obj.transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);
                _models.Add(cfg.Model, obj);
            }
        }

        public override void SetName()
        {
            if (_buildingName != null)
            {
                var cfg =
                    GdsManager.Instance.GetGds<GdsEnemyField>().GetItemById(ModelView.PointDataData.MonsterData.CfgId);
                if (cfg != null)
                {
                    // Monsters get an empty name; only the config level is shown.
                    _buildingName.SetText(string.Empty, 0);
                    _buildingName.SetLevel(cfg.Level);
                }
                else EDebug.Log("GdsEnemyField id not find");
            }
        }
    }
}
