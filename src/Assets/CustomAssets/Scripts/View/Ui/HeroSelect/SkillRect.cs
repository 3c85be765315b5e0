/*
 * Fills one skill slot by looking up the skill id in the PVP skill config, which supplies the icon
 * sprite and the localized name, and shows the level passed in by the caller.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class SkillRect : MonoBehaviour
    {
        [SerializeField] protected Text SkillName;
        [SerializeField] protected Text SkillLevel;
        [SerializeField] protected Image Icon;

        public void SetData(int skillid, int level)
        {
            PVPSkillList sl = GdsManager.Instance.GetGds<GdsPVPSkillList>().GetItemById(skillid);
            Icon.sprite = CODUtil.GetSkillSpriteByName(sl.Icon);
            SkillName.text = LangUtil.GetString(sl.Name);
            // The level is only shown; it plays no part in the config lookup.
            SkillLevel.text = level.ToString();
        }
    }
}
