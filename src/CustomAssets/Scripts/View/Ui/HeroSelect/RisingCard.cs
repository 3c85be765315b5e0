/*
 * Fills a hero card with the portrait from the hero list config and a star row sized to the hero's
 * StarMax. With isUp it shows the next star (Star + 1). With isAni it draws one star fewer and
 * then animates up to the target, so for Star 3 with both flags the card shows 3 and animates to
 * 4.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class RisingCard : MonoBehaviour
    {
        [SerializeField] protected Text HeroParam;
        [SerializeField] protected Text PresideParam;
        [SerializeField] protected Text AttackParam;
        [SerializeField] protected Text DefenseParam;         
        [SerializeField] protected Text LifeParam;
        [SerializeField] protected Text ShieldParam;
        [SerializeField] protected Image HeroPic;
        [SerializeField] protected StarGroup Stars;

        


        public void SetData(ProtoHero ph, bool isUp = false,bool isAni=false)
        {
            HeroList hl = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ph.TypeId);
            int starLevel;
            if (isUp)
            {
                starLevel = ph.Star + 1;
            }
            else
            {
                starLevel = ph.Star;
            }
            StarAttribute sa = GdsManager.Instance.GetGds<GdsStarAttribute>().GetItemById(starLevel);

            HeroPic.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(CODUtil.GetHeroIconByName(hl.Icon));
            Stars.SetMax(hl.StarMax);
            if (isAni)
            {
                Stars.SetStar(starLevel - 1);
                Stars.AniStar(starLevel);
            }
            else
            {
                Stars.SetStar(starLevel);
            }


        }
    }
}
