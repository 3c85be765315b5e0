/*
 * Fills a gacha reward card from a RewardInfo. SetData dispatches on the reward type to a setter
 * that reads the matching configuration table (items, heroes, outbuildings) or the weapon data
 * carried on the reward. The setter fills the name, icon and rarity frame, and then SetNum or
 * SetHeroShardItemNum shows the owned-count badge. Resource rewards change nothing on the card
 * except the stored id.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UnityEngine;
using UnityEngine.UI;
using CODUtil = Assets.CustomAssets.Scripts.Model.CODUtil;

namespace CustomAssets.Scripts.View.Ui.GaCha
{
    public class GaChaItemCard : MonoBehaviour
    {
        [SerializeField]
        protected Text NameTxt;

        [SerializeField]
        protected Text NumTxt;

        [SerializeField]
        protected Text CountTxt;

        [SerializeField]
        protected Image ItemImg;

        [SerializeField]
        protected Image RareImg;

        [SerializeField]
        protected Image NumRareImg;

        /// <summary>
        /// Id of the last reward passed to SetData, recorded for every reward type, including
        /// Resource and unlisted ones.
        /// </summary>
        private long itemId;

        public void SetData(Com.Albetro.Cod.Protocol.RewardInfo ri, int numOwn)
        {
            // The Item case handles its count inside SetItem, while Hero, Weapon and OutBuilding
            // call SetNum after their setter.
            switch (ri.RewardType)
            {
                case Com.Albetro.Cod.Protocol.RewardType.Item:
                    SetItem(ri.Id, numOwn);
                    break;
                case Com.Albetro.Cod.Protocol.RewardType.Resource:
                    break;
                case Com.Albetro.Cod.Protocol.RewardType.Hero:
                    SetHero(ri.Id);
                    SetNum(numOwn);
                    break;
                case Com.Albetro.Cod.Protocol.RewardType.Weapon:
                    SetWeapon(ri);
                    SetNum(numOwn);
                    break;
                case Com.Albetro.Cod.Protocol.RewardType.OutBuilding:
                    SetOutBuilding(ri.Id);
                    SetNum(numOwn);
                    break;
                default:
                    break;
            }
            itemId = ri.Id;
        }

        private void SetItem(int itemid, int ownNum)
        {
            var item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(itemid);
            NameTxt.text = LangUtil.GetString(item.Name);
            RareImg.sprite = CODUtil.GetSpriteByRare(item.Rare);
            ItemImg.sprite = CODUtil.GetItemSpriteByName(item.Icon);
            // A non-empty Behavior must be an exact ItemBehavior name, because Enum.Parse throws
            // for anything else; an empty one goes to the else branch.
            if (!string.IsNullOrEmpty(item.Behavior))
            {
                switch ((ItemBehavior)Enum.Parse(typeof(ItemBehavior), item.Behavior))
                {
                    // Exp and resource items show Param2 as a resource amount, speed items show
                    // Param3 as a duration, and the remaining behaviours clear CountTxt.
                    case ItemBehavior.ExpItem:
                        CountTxt.text = CODUtil.ResourceCountToString(item.Param2);
                        SetNum(ownNum);
                        break;
                    case ItemBehavior.SpeedItem:
                        CountTxt.text = CODUtil.SpeedTimeToString(item.Param3);
                        SetNum(ownNum);
                        break;
                    case ItemBehavior.ResourceItem:
                        CountTxt.text = CODUtil.ResourceCountToString(item.Param2);
                        SetNum(ownNum);
                        break;
                    case ItemBehavior.HeroItem:
                        CountTxt.text = string.Empty;
                        SetNum(ownNum);
                        break;
                    //英雄碎片
                    case ItemBehavior.HeroShardItem:
                        CountTxt.text = string.Empty;
                        // Hero shards always show the badge, even for a single shard, unlike
                        // SetNum.
                        SetHeroShardItemNum(ownNum);
                        break;
                    default:
                        CountTxt.text = string.Empty;
                        SetNum(ownNum);
                        break;
                }
            }
            else
            {
                CountTxt.text = string.Empty;
                SetNum(ownNum);
            }

            // Runs on every path, so the count text always takes the item's rarity colour.
            CountTxt.color = CODUtil.GetColorByRare(item.Rare);
        }

        private void SetHero(int id)
        {
            var hero = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(id);
            NameTxt.text = LangUtil.GetString(hero.Name);
            RareImg.sprite = CODUtil.GetSpriteByRare(hero.Rare);
            ItemImg.sprite = CODUtil.GetHeroIconSpritByName(hero.Icon);
            CountTxt.text = string.Empty;
        }

        private void SetWeapon(int id)
        {
            NameTxt.text = LangUtil.GetString(GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(id).Name);
            CountTxt.text = string.Empty;
        }

        private void SetWeapon(Com.Albetro.Cod.Protocol.RewardInfo ri)
        {
            var ours = ri.Weapon;
            // An empty weapon list or a missing basic entry returns early and leaves the card's
            // fields as they were.
            if (ours.Count <= 0)
            {
                return;
            }

            var our = ours[0];
            var weapon = our.getWeaponBasic();
            if (weapon == null)
            {
                return;
            }

            NameTxt.text = LangUtil.GetString(weapon.Name);
            ItemImg.sprite = CODUtil.GetWeaponSpriteByName(weapon.IconName);
            // Weapons take their frame from this copy's current quality instead of a configured
            // rarity.
            int quality = our.getCurrentQuality();
            RareImg.sprite = CODUtil.GetSpriteByRare(quality);
            // Both texts are deactivated. The SetNum call that follows in SetData only toggles
            // NumRareImg, so NumTxt stays hidden.
            CountTxt.gameObject.SetActive(false);
            NumTxt.gameObject.SetActive(false);
        }

        private void SetOutBuilding(int id)
        {
            var cl = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(id);
            NameTxt.text = LangUtil.GetString(cl.Name);
            RareImg.sprite = CODUtil.GetSpriteByRare(cl.Rare);
            ItemImg.sprite = CODUtil.GetAncillarySpriteByName(cl.Icon);
            CountTxt.text = string.Empty;
        }

        /// <summary>
        /// The badge is hidden for exactly one and shown for anything else, so 3 shows "3" and 0
        /// also shows "0".
        /// </summary>
        public void SetNum(int num)
        {
            if (num == 1)
            {
                NumRareImg.gameObject.SetActive(false);
            }
            else
            {
                NumRareImg.gameObject.SetActive(true);
                NumTxt.text = num.ToString();
            }
        }

        public void SetHeroShardItemNum(int num)
        {
            NumRareImg.gameObject.SetActive(true);
            NumTxt.text = num.ToString();
        }
    }
}
