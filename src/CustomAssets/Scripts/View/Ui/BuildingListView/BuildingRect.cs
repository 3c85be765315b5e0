/*
 * Displays one row of the building list for a building type id. SetData loads that type's level-1
 * config and shows the row in one of three states. In the decoration-inventory state it shows how
 * many the player holds. In the buildable state it shows the count against the max, the build time
 * and the resource cost chips, or a reason the build is blocked. In the locked state it names the
 * required front building. The Build and Place buttons raise static delegates carrying the row's
 * type id, which the list window subscribes to.
 */
using System.Collections.Generic;
using System.Text;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.Foundation.VersionBranch;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    public class BuildingRect : MonoBehaviour
    {
        /// <summary>
        /// Static, so one subscriber receives clicks from every row; the argument is the building
        /// type id last passed to SetData.
        /// </summary>
        public static System.Action<int> OnBuildClickAction;
        public static System.Action<int> OnPlaceClickAction;
        [SerializeField]
        protected Text NameTxt;
        [SerializeField]
        protected Text DesTxt;
        [SerializeField]
        protected Transform Point3D;
        [SerializeField]
        protected GameObject AbleObj;
        [SerializeField]
        protected GameObject UnAbleObj;
        [SerializeField]
        protected GameObject DecorateObj;
        [SerializeField]
        protected Button BuildBtn;
        [SerializeField]
        protected Button PlaceBtn;
        [SerializeField]
        protected Text InventoryTxt;
        [SerializeField]
        protected Text CountTxt;
        [SerializeField]
        protected Text TimeTxt;
        [SerializeField]
        protected Text AbleUnlockTxt;
        [SerializeField]
        protected Text UnlockTxt;
        [SerializeField]
        protected GameObject JumpRemindRoot;
        [SerializeField]
        protected RectTransform ResourceTrans;
        [SerializeField]
        protected ResRect Res;
        [SerializeField]
        protected GameObject NewIcon;
        [SerializeField]
        protected GuideSetBtn GuideBtn;
        [SerializeField]
        protected Image BuildingIconImage;

        private int _id;
        private BuildingInfo _decotateData;

        private readonly List<ResRect> _list=new List<ResRect>();
 

        /// <summary>
        /// Listeners are added once in Start, not on enable, so a row re-enabled several times
        /// keeps a single listener per button.
        /// </summary>
        private void Start()
        {
            BuildBtn.onClick.AddListener(OnBuildClick);
            PlaceBtn.onClick.AddListener(OnPlaceClick);
        }

        private void OnPlaceClick()
        {
            Utility.SafePostEvent(OnPlaceClickAction, _id);
        }

        private void OnBuildClick()
        {
            Utility.SafePostEvent(OnBuildClickAction, _id);
        }

        /// <summary>
        /// Can be called again on the same row. The early returns below leave whatever the row
        /// showed before.
        /// </summary>
        public void SetData(int buildlistid)
        {
            if (!VersionBranch.IsFuture)
            {
                // Outside the future version branch the guide button is named per building id, for
                // example "BuildingRectBuildBtn_" followed by the id.
                GuideBtn.SetName("BuildingRectBuildBtn_" + buildlistid);
            }

            _id = buildlistid;
                          
            BuildingBasic buildingBasic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(_id);
            if (buildingBasic == null)
            {
                return;
            }

            BuildingLevel buildingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(_id, 1);
            if (buildingLevel == null)
            {
                return;
            }

            NameTxt.text = LangUtil.GetString(buildingBasic.Name);
            DesTxt.text = LangUtil.GetString(buildingBasic.Descript);
            
            BuildingIconImage.sprite = CODUtil.GetSpriteByName(buildingLevel.Icon);
            
            
            // A decoration type with at least one copy in the player's package shows only the
            // inventory count and returns. This skips the build state and the NewIcon update at
            // the end. With zero copies it falls through to the normal build display.
            if (buildingBasic.Decoration != 0)
            {
                int hascount = 0;
                Dictionary<long, BuildingInfo> dic = PlayerModel.PlayerData.PackageDecorationBuildingDic;
                foreach (var kv in dic)
                {
                    if (kv.Value.TypeId == buildlistid)
                    {
                        hascount++;
                    }
                }

                if (hascount > 0)
                {
                    DecorateObj.SetActive(true);
                    AbleObj.SetActive(false);
                    UnAbleObj.SetActive(false);
                    InventoryTxt.text = hascount.ToString();
                    return;
                }
            }

            DecorateObj.SetActive(false);

            // A met front-building requirement for level 1 selects the buildable branch; otherwise
            // the row shows as locked.
            if (BuildingManager.CheckFrontBuilding(PlayerModel.PlayerData, _id, 1))
            {
                AbleObj.SetActive(true);
                UnAbleObj.SetActive(false);
                BuildingLevel cfg = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(_id, 1);
                // A build time of zero or less hides the whole time panel (TimeTxt's parent)
                // instead of showing 00 time.
                if (cfg.BuildTime <= 0)
                {
                    TimeTxt.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    TimeTxt.transform.parent.gameObject.SetActive(true);
                    TimeTxt.text = Utility.FormatTimeFromSeconds(cfg.BuildTime);
                }
       

                // Chips from a previous SetData are destroyed first so repeated calls do not pile
                // up cost entries.
                foreach (var re in _list)
                {
                    Destroy(re.gameObject);
                }
                _list.Clear();

                bool buildAble = true;

                int countNum = PlayerModel.PlayerData.GetBuildingCountByTypeId(_id);
                int maxBuildNum = PlayerModel.PlayerData.GetBuildingCurMaxCountByTypeId(_id);
                // The result is a pair: its Key enumerates building type id / count pairs used for
                // unlock hints, and its Value is compared with maxBuildNum further down.
                var limitInfo = PlayerModel.PlayerData.GetBuildingLimitInfoByTypeId(_id, maxBuildNum);

                // The built count is always colored, and the "/max" part is colored too once the
                // count reaches the max. For example, 2 of 3 shows only "2" colored, while 3 of 3
                // colors "3/3".
                var valueStr = "<color=#F07A30FF>" + countNum.ToString() + "</color>";
                if (countNum < maxBuildNum)
                {
                    CountTxt.text = valueStr + "/" + maxBuildNum;
                }
                else
                {
                    CountTxt.text = valueStr + "<color=#F07A30FF>/" + maxBuildNum + "</color>";
                }

                // Building is blocked if either the max-number check or the required-item check
                // fails; both results are rechecked in the same order to choose the message below.
                if (!BuildingManager.CheckBuildingMaxNum(PlayerModel.PlayerData, _id))
                {
                    buildAble = false;
                }

                if (!BuildingManager.CheckItemEnough(PlayerModel.PlayerData, _id, 1))
                {
                    buildAble = false;
                }

                BuildBtn.interactable = buildAble;
                if (buildAble)
                {
                    ResourceTrans.gameObject.SetActive(true);
                    AbleUnlockTxt.gameObject.SetActive(false);
                    if (!string.IsNullOrEmpty(cfg.ResourceCost))
                    {
                        // ResourceCost holds entries split by '|', each "type;count". Entries with
                        // a count of zero or less are skipped, so "1;500|2;0" yields a single
                        // chip.
                        string[] resourceCost = cfg.ResourceCost.Split('|');
                        List<ResCounsume> costList = new List<ResCounsume>();
                        foreach (var rc in resourceCost)
                        {
                            string[] ra = rc.Split(';');
                            ResourceType resourceType = (ResourceType)(int.Parse(ra[0]));
                            int count = int.Parse(ra[1]);
                            if (count <= 0) continue;
                            ResCounsume rcIn = new ResCounsume();
                            rcIn.TypeResource = resourceType;
                            rcIn.Count = count;
                            costList.Add(rcIn);
                        }

                        // Two or fewer costs are shown in listed order. With more, the last two
                        // are placed first and the rest follow. For example, costs A, B, C, D
                        // become C, D, A, B.
                        int count2 = costList.Count;
                        int limitCount = 2;
                        if (count2 <= limitCount)
                        {
                            for (int i = 0; i < count2; i++)
                            {
                                ResCounsume rc = costList[i];
                                ResRect re = Res.AddChildAsLastSibling(ResourceTrans);
                                re.SetData(rc.TypeResource);
                                // Each chip gets the resource type, the required amount and the
                                // player's total of that resource, in that order.
                                re.SetData(rc.Count);
                                re.SetData(PlayerModel.PlayerData.GetAllResourceByResourceType(rc.TypeResource));
                                re.transform.SetAsLastSibling();
                                _list.Add(re);
                            }
                        }
                        else
                        {
                            for (int i = count2 - limitCount; i < count2; i++)
                            {
                                ResCounsume rc = costList[i];
                                ResRect re = Res.AddChildAsLastSibling(ResourceTrans);
                                re.SetData(rc.TypeResource);
                                re.SetData(rc.Count);
                                re.SetData(PlayerModel.PlayerData.GetAllResourceByResourceType(rc.TypeResource));
                                re.transform.SetAsLastSibling();
                                _list.Add(re);
                            }

                            for (int i = 0; i < count2 - limitCount; i++)
                            {
                                ResCounsume rc = costList[i];
                                ResRect re = Res.AddChildAsLastSibling(ResourceTrans);
                                re.SetData(rc.TypeResource);
                                re.SetData(rc.Count);
                                re.SetData(PlayerModel.PlayerData.GetAllResourceByResourceType(rc.TypeResource));
                                re.transform.SetAsLastSibling();
                                _list.Add(re);
                            }
                        }
                    }
                }
                else
                {
                    ResourceTrans.gameObject.SetActive(false);
                    AbleUnlockTxt.gameObject.SetActive(true);
                    // Picks one reason. If the max number is the blocker and more can still be
                    // unlocked, one unlock hint is appended to the text per building/count pair.
                    // If it cannot, the built-max text is shown. Otherwise missing items, then a
                    // generic message.
                    if (!BuildingManager.CheckBuildingMaxNum(PlayerModel.PlayerData, _id))
                    {
                        if (maxBuildNum < limitInfo.Value)
                        {
                            foreach (KeyValuePair<int, int> keyValuePair in limitInfo.Key)
                            {
                                AbleUnlockTxt.text += LangUtil.GetString("UI_City_Text_Unlockmore", LangUtil.GetString(GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(keyValuePair.Key).Name), keyValuePair.Value.ToString());
                            }
                            
                        }
                        else
                        {
                            AbleUnlockTxt.text = LangUtil.GetString("UI_City_Text_Builtmax");
                        }
                    }
                    else if (!BuildingManager.CheckItemEnough(PlayerModel.PlayerData, _id, 1))
                    {
                        AbleUnlockTxt.text = "We Need More Item!!!";
                    }
                    else
                    {
                        AbleUnlockTxt.text = "Can not Build More!!!";
                    }
                }
            }
            else
            {
                AbleObj.SetActive(false);
                UnAbleObj.SetActive(true);
                BuildingLevel cfg = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(_id, 1);
                // building is locked: show the required front building and its level
                string[] need = cfg.FrontBuildingIds.Split(';');
                int typeId = int.Parse(need[0]);
                int lv = int.Parse(need[1]);
                BuildingBasic unlockConfig = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(typeId);
                UnlockTxt.text = LangUtil.GetString("UI_City_Text_Require", lv.ToString(), LangUtil.GetString(unlockConfig.Name));
                UiEffectTool.SetImageGray(BuildingIconImage, true);
            }
            // NEW shows only when the player owns none of this type and the row is not locked.
            NewIcon.SetActive(PlayerModel.PlayerData.GetBuildingCountByTypeId(buildlistid) == 0 && !UnAbleObj.activeSelf);
        }

        /// <summary>
        /// Convenience overload that renders the row for the building's type id.
        /// </summary>
        public void SetData(BuildingInfo bi)
        {
            SetData(bi.TypeId);
        }

        public void SetJumpRemindOn()
        {
            JumpRemindRoot.SetActive(true);
        }

        /// <summary>
        /// One parsed entry of ResourceCost: the resource type and its positive amount.
        /// </summary>
        public struct ResCounsume
        {
            public ResourceType TypeResource;
            public int Count;
        }
    }
}
