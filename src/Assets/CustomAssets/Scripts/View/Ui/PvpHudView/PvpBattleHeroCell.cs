/*
 * Fills one row of the battle roster with a hero's name, its army's name, a kill count and an
 * army-type icon, and greys the row out when the army is dead. The caller supplies the entity and
 * a kill count it has already worked out. The cell looks up the names and the icon itself in the
 * hero and arms tables.
 */
using UnityEngine;
using UnityEngine.UI;
using BattleLogic.Entities;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using Assets.CustomAssets.Scripts.Foundation.Common;

namespace Assets.CustomAssets.Scripts.View.Ui.PvpHudView
{
    public class PvpBattleHeroCell : MonoBehaviour
    {
        [SerializeField]
        protected Text HeroName;
        [SerializeField]
        protected Text ArmyName;
        [SerializeField]
        protected Text KillNum;
        [SerializeField]
        protected Image ArmyIcon;

        public void SetData(ArmyEntity armyEntity, int killNum, bool isDead = false)
        {
            // The hero comes from the HeroId table, but the army name below comes from the arms
            // table keyed by the entity's own Id, so the two lookups use different keys.
            HeroList heroInfo = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(armyEntity.Data.HeroId);
            HeroName.text = LangUtil.GetString(heroInfo.Name);
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(armyEntity.Data.Id);
            ArmyName.text = LangUtil.GetString(armsData.Name);
            KillNum.text = killNum.ToString();
            // The icon depends on the hero's first arms type, not on the arms entry above, so
            // ArmsType needs at least one element.
            ArmyIcon.sprite = Foundation.Res.Assets.Load<Sprite>(CODUtil.GetArmyTypeIconByType(heroInfo.ArmsType[0]));
            ArmyIcon.SetNativeSize();

            // Only the dead case changes colours, so a live row keeps whatever colours the prefab
            // was built with.
            if (isDead)
            {
                // Dead rows get a fully black icon and text in an even grey of 114/255 (about
                // 0.45) on all three labels.
                ArmyIcon.color = new Color(0f, 0f, 0f);
                HeroName.color = new Color(114f / 255f, 114f / 255f, 114f / 255f);
                ArmyName.color = new Color(114f / 255f, 114f / 255f, 114f / 255f);
                KillNum.color = new Color(114f / 255f, 114f / 255f, 114f / 255f);
            }
        }
    }
}
