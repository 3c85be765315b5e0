/*
 * Fills a small tip card with the icon, the name and the description of either a PVP skill or a
 * hero AI. The id is looked up in the matching game data table, and the texts are resolved through
 * LangUtil.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public enum TipsType
    {
        /// <summary>
        /// Selects which game data table SetData reads the id from.
        /// </summary>
        Skill,
        Ai
    }

    public class TipsView : MonoBehaviour
    {
        [SerializeField]
        protected Image Icon;

        [SerializeField]
        protected Text LevelTxt;

        [SerializeField]
        protected Text NameTxt;

        [SerializeField]
        protected Text DescTxt;

        public void SetData(int id, int level, TipsType type)
        {
            switch(type)
            {
                case TipsType.Skill:
                    // Only skills show a level number.
                    LevelTxt.text = level.ToString();
                    var gdsPVPSkillList = GdsManager.Instance.GetGds<GdsPVPSkillList>();
                    var pvpSkillList = gdsPVPSkillList.GetItemById(id);

                    Icon.sprite = CODUtil.GetSkillSpriteByName(pvpSkillList.Icon);
                    NameTxt.text = LangUtil.GetString(pvpSkillList.Name);
                    DescTxt.text = LangUtil.GetString( pvpSkillList.Descript);
                    break;
                case TipsType.Ai:
                    var HeroAI = GdsManager.Instance.GetGds<GdsHeroAI>().GetItemById(id);
                    Icon.sprite = CODUtil.GetSkillSpriteByName(HeroAI.AIIcon);
                    NameTxt.text = LangUtil.GetString(HeroAI.AIName);
                    DescTxt.text =LangUtil.GetString( HeroAI.AIDesc);
                    // AI tips hide the parent of the level text, and nothing here shows it again.
                    // A card that is reused for a skill afterwards therefore keeps the level
                    // hidden.
                    LevelTxt.transform.parent.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
