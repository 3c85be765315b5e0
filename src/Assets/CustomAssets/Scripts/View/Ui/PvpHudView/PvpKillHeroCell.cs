/*
 * Shows one kill-list entry as two hero names, each with an army-type icon. The name on the local
 * player's side is blue and the other is red. If the killer ("from") is already dead, the slots
 * swap, so the target shows first and the killer second; otherwise the killer comes first. Names
 * and icons come from the hero table by HeroId, using each hero's first arms type.
 */
using UnityEngine;
using UnityEngine.UI;
using BattleLogic.Entities;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using BattleLogic.Model;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.Res;

namespace Assets.CustomAssets.Scripts.View.Ui.PvpHudView
{
    public class PvpKillHeroCell : MonoBehaviour
    {
        [SerializeField]
        protected Text HeroName1;
        [SerializeField]
        protected Text HeroName2;
        [SerializeField]
        protected Image ArmyIcon1;
        [SerializeField]
        protected Image ArmyIcon2;

        public void SetData(ArmyEntity from, ArmyEntity target, BattleSide selfSide)
        {
            string fromName = string.Empty;
            string toName = string.Empty;
            Sprite fromSprite = null;
            Sprite toSprite = null;
            // The swapped layout puts the target in slot 1 and the killer in slot 2.
            if (from.FrameState.IsDead)
            {
                var towardsInfo = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(target.Data.HeroId);
                fromName = LangUtil.GetString(towardsInfo.Name);
                // These side-based colours, and the one on HeroName2, are overwritten by the
                // selfSide check below. Only the later values are shown.
                HeroName1.color = target.Side == BattleSide.Red ? new Color(1f, 0f, 0f) : new Color(0f, 171f / 255f, 1f);
                fromSprite = Foundation.Res.Assets.Load<Sprite>(CODUtil.GetArmyTypeIconByType(towardsInfo.ArmsType[0]));

                HeroName2.color = from.Side == BattleSide.Red ? new Color(1f, 0f, 0f) : new Color(0f, 171f / 255f, 1f);
                var fromInfo = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(from.Data.HeroId);
                toName = LangUtil.GetString(fromInfo.Name);
                toSprite = Foundation.Res.Assets.Load<Sprite>(CODUtil.GetArmyTypeIconByType(fromInfo.ArmsType[0]));
                // In the swapped layout, slot 1 holds the target, so it turns blue when the target
                // is on the local player's side.
                if (selfSide == target.Side)
                {
                    HeroName1.color = new Color(0f, 171f / 255f, 1f);
                    HeroName2.color = new Color(1f, 0f, 0f);
                }
                else
                {
                    HeroName2.color = new Color(0f, 171f / 255f, 1f);
                    HeroName1.color = new Color(1f, 0f, 0f);
                }
            }
            else
            {
                var fromInfo = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(from.Data.HeroId);
                fromName = LangUtil.GetString(fromInfo.Name);
                fromSprite = Foundation.Res.Assets.Load<Sprite>(CODUtil.GetArmyTypeIconByType(fromInfo.ArmsType[0]));

                var towardsInfo = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(target.Data.HeroId);
                toName = LangUtil.GetString(towardsInfo.Name);
                toSprite = Foundation.Res.Assets.Load<Sprite>(CODUtil.GetArmyTypeIconByType(towardsInfo.ArmsType[0]));
                // In the normal layout, slot 1 holds the killer, so it turns blue when the killer
                // is on the local player's side.
                if (selfSide == from.Side)
                {
                    HeroName1.color = new Color(0f, 171f / 255f, 1f);
                    HeroName2.color = new Color(1f, 0f, 0f);
                }
                else
                {
                    HeroName2.color = new Color(0f, 171f / 255f, 1f);
                    HeroName1.color = new Color(1f, 0f, 0f);
                }
            }

            HeroName1.text = LangUtil.GetString(fromName);
            HeroName2.text = LangUtil.GetString(toName);
            ArmyIcon1.sprite = fromSprite;
            // SetNativeSize sizes each icon to its sprite's own pixel size, so icons of different
            // sizes keep their proportions.
            ArmyIcon1.SetNativeSize();
            ArmyIcon2.sprite = toSprite;
            ArmyIcon2.SetNativeSize();
        }
    }
}
