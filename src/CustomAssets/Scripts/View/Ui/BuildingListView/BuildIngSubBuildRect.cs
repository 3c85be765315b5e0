/*
 * One slot in a building's sub-building row, which can be locked, empty or filled with an
 * outbuilding. SetType fixes the lock state and the requirement text, SetIndex records the slot
 * position, and SetData then fills the slot from the outbuilding config. SetData does nothing
 * while _lock is true and _lock starts true, so SetType with a false flag must run before SetData
 * for any content to appear. Button clicks are reported through the static actions with the slot
 * index, plus the outbuilding id for change and remove, and each of those clicks also shows the
 * selection arrow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Gds;

using UFramework;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// UI_City_BuildInRect
    /// </summary>
    public class BuildIngSubBuildRect : MonoBehaviour
    {
        [SerializeField] protected Button BuildBtn1;
        [SerializeField] protected Button BuildBtn;
        [SerializeField] protected Button ChangeBtn;
        [SerializeField] protected Button DistoryBtn;

        [SerializeField] protected GameObject EmptyObj;
        [SerializeField] protected GameObject LockedObj;
        [SerializeField] protected GameObject SubBuildObj;
        [SerializeField] protected GameObject SelectArrow;
        [SerializeField] protected Image SubBuildImg;
        [SerializeField] protected Text SubBuildNameTxt;
        [SerializeField] protected Text SubBuildDetailTxt;
        [SerializeField] protected Text SubBuildFunctionTxt;
        [SerializeField] protected Text UniqueTxt;

        /// <summary>
        /// Slot position sent with every click event; it is set by SetIndex.
        /// </summary>
        private int _index;
        /// <summary>
        /// Outbuilding config id last given to SetData; it is stored even when the slot is locked.
        /// </summary>
        private int _id;
        private int _needLevel;
        private int _buildingId;
        /// <summary>
        /// Starts locked, so SetData has no visible effect until SetType unlocks the slot.
        /// </summary>
        private bool _lock = true;

        /// <summary>
        /// Static, so every slot shares the same subscribers; a listener tells slots apart only by
        /// the index argument.
        /// </summary>
        public static Action<int> BuildClickAct;
        public static Action<int,int> ChangeClickAct;
        public static Action<int,int> DistoryClickAct;

        private void Start()
        {
            // Both build buttons route to the same handler.
            BuildBtn1.onClick.AddListener(OnBuildClick);
            BuildBtn.onClick.AddListener(OnBuildClick);
            ChangeBtn.onClick.AddListener(OnChangeClick);
            DistoryBtn.onClick.AddListener(OnDistoryClick);
        }

        private void OnDistoryClick()
        {
            Utility.SafePostEvent(DistoryClickAct, _index,_id);
        }

        private void OnChangeClick()
        {
            Utility.SafePostEvent(ChangeClickAct,_index,_id);
            // The arrow is only turned on here; turning it off on other slots is left to callers
            // through SetSelect(false).
            SetSelect(true);
        }

        private void OnBuildClick()
        {
            Utility.SafePostEvent(BuildClickAct, _index);
            SetSelect(true);
        }

        public void SetData(int id,int buildingId)
        {
            _id = id;
            if (!_lock)
            {
                var obt = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(id);
                // An id with no config row shows the slot as empty.
                if (obt == null)
                {
                    SubBuildObj.SetActive(false);
                    EmptyObj.SetActive(true);
                }
                else
                {
                    SubBuildObj.SetActive(true);
                    EmptyObj.SetActive(false);
                    SubBuildNameTxt.text = LangUtil.GetString("UI_Common_Lv{0}", obt.Level.ToString())+ " " + LangUtil.GetString(obt.Name);
                    SubBuildDetailTxt.gameObject.SetActive(false);
                    SubBuildFunctionTxt.text = GetFunctionDetails(obt,buildingId);
                    SubBuildImg.sprite = CODUtil.GetAncillarySpriteByName(obt.Icon);
                    
                    // A GroupMax of 1 shows the UniqueTxt label; any other value hides it.
                    if (obt.GroupMax == 1)
                    {
                        UniqueTxt.gameObject.SetActive(true);
                    }
                    else
                    {
                        UniqueTxt.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void SetIndex(int index)
        {
            _index = index;
        }

        public void SetType(bool able,int buildingId,int needLevel)
        {
            // A true flag locks the slot and shows the locked look; false shows the empty look.
            // The filled look is hidden either way until SetData runs.
            _lock = able;
            _needLevel = needLevel;
            _buildingId = buildingId;
            LockedObj.SetActive(_lock);
            EmptyObj.SetActive(!_lock);
            SubBuildObj.SetActive(false);

            if (_lock)
            {
                SubBuildNameTxt.text = LangUtil.GetString("UI_City_Text_Locked");
                // The requirement text takes the needed level and the localized name of the
                // required building. The config row for buildingId must exist, because its Name is
                // read directly.
                SubBuildDetailTxt.text = LangUtil.GetString("UI_City_Text_Require", _needLevel.ToString(),
                    LangUtil.GetString(GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(buildingId).Name));
            }
        }

        /// <summary>
        /// Of the two build buttons, only BuildBtn is toggled here; BuildBtn1 keeps its own
        /// visibility.
        /// </summary>
        public void SetShowBtn(bool value)
        {
            BuildBtn.gameObject.SetActive(value);
            ChangeBtn.gameObject.SetActive(value);
            DistoryBtn.gameObject.SetActive(value);
        }

        public void SetSelect(bool value)
        {
            SelectArrow.SetActive(value);
        }

        /// <summary>
        /// Functions holds entries separated by '|', each in the form "buildingId;functionId". The
        /// first entry whose building id equals buildingId and whose function id is non-empty
        /// replaces the localized description with that function's introduction plus a newline;
        /// with no match, the description is returned. Each entry must contain a ';' and numeric
        /// ids, since subs[1] and int.Parse are used unchecked. Example: "101;5|102;7" with
        /// buildingId 102 skips the first entry and formats function 7.
        /// </summary>
        public string GetFunctionDetails(Outbuildings value, int buildingId)
        {
            string str = LangUtil.GetString(value.Description);
            if (value.Functions != string.Empty)
            {
                string[] functions = value.Functions.Split('|');
                for (int i = 0; i < functions.Length; i++)
                {
                    string[] subs = functions[i].Split(';');
                    if (subs[1] != string.Empty && int.Parse(subs[0]) == buildingId)
                    {
                        str = string.Empty;
                        string obdvalue1 = null;
                        string obdvalue2 = null;
                        OutbuildingsFunction obf =
                            GdsManager.Instance.GetGds<GdsOutbuildingsFunction>().GetItemById(int.Parse(subs[1]));
                        // Type 0 leaves the argument null, type 1 treats the value as a
                        // localization key, and type 2 uses the value as given. Any other type
                        // also leaves it null.
                        switch (obf.Intro1Type)
                        {
                            case 0:
                                break;
                            case 1:
                                obdvalue1 = LangUtil.GetString(obf.Intro1Value);
                                break;
                            case 2:
                                obdvalue1 = obf.Intro1Value;
                                break;
                        }

                        switch (obf.Intro2Type)
                        {
                            case 0:
                                break;
                            case 1:
                                obdvalue2 = LangUtil.GetString(obf.Intro2Value);
                                break;
                            case 2:
                                obdvalue2 = obf.Intro2Value;
                                break;
                        }

                        string str1 = string.Empty;
                        // Only two shapes are formatted: both arguments, or the first alone. If
                        // the first is null, the introduction is dropped even when the second is
                        // set, and the entry yields just a newline.
                        if (obdvalue1 != null && obdvalue2 != null)
                        {
                            str1 = LangUtil.GetString(obf.Introduce, obdvalue1, obdvalue2);
                        }
                        else if (obdvalue1 != null && obdvalue2 == null)
                        {
                            str1 = LangUtil.GetString(obf.Introduce, obdvalue1);
                        }
                        else
                        {
                            str1 = string.Empty;
                        }

                        str = str + str1 + "\n";

                        // Stops at the first matching entry, so later entries for the same
                        // building are ignored.
                        break;
                    }
                    
                }
            }

            return str;
        }
    }
}
