/*
 * Shows one army kind's level, small type icon and total count. SetData stores the arms id and
 * calls Refresh. Refresh reads the player's own stock and the amount carried by heroes, looks up
 * the arms config row for the level and icon, and writes the three UI fields.
 */
using System;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Home
{
    /// <summary>
    /// 兵种等级界面
    /// </summary>
    public class ResourceArmyLevelUi : MonoBehaviour 
    {
        [SerializeField] protected Text NumTxt;
        
        [SerializeField] protected Text LevelTxt;

        [SerializeField] protected Image Icon;

        /// <summary>
        /// 兵种id
        /// </summary>
        private int _armyId;

        public void SetData(int id)
        {
            _armyId = id;
            Refresh();
        }

        public void Refresh()
        {
            //获取玩家士兵数据
            ArmyInfo army = PlayerModel.PlayerData.GetArmyInfoByArmsId(_armyId);

            //兵种配置信息
            ArmsData armsDac = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_armyId);

            //英雄携带的兵种数量
            int heroArmyCount = PlayerModel.PlayerData.GetArmyCountInHeroById(_armyId);

            //计算兵种总数量
            int sumCount = heroArmyCount;

            //设置士兵数量
            if (army != null)
            {
                // The total is the hero-carried count plus the stock count. For example, 20 with
                // heroes and 100 in stock shows 120. With no ArmyInfo entry only the hero count is
                // shown.
                sumCount += army.Count;
            }

            //设置兵种等级
            if (armsDac != null)
            {
                // The level text and icon keep their previous contents when no config row exists
                // for the id; the count is still written.
                LevelTxt.text = armsDac.TypeId.ToString();

                //兵种类型对应icon
                string icon = ArmyManager.GetArmySmallIconByType(armsDac.Type);
                {
                    Icon.sprite = CODUtil.GetSpriteByName(icon);
                }
            }

            //设置数量
            {
                //各自兵种的数量
                NumTxt.text = sumCount.ToString();
            }
        }
    }
}
