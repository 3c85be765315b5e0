/*
 * One row in the list of the player's outbuildings, showing name and level, a unique label, the
 * description or function text for the given building, the owned count and the icon. Clicking the
 * row posts the outbuilding's UId through the static SubBuildClick. For outbuildings with zero
 * material cost, a confirmation dialog comes first and the event is posted only on confirm.
 * SetData(OutBuildingInfo, int) is the entry point, storing the info that both the click handler
 * and the count label read.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    /// <summary>
    /// UI_City_ItemOutBuild
    /// </summary>
    public class SubBuildRect : MonoBehaviour
    {
        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text DetailTxt;
        [SerializeField] protected Text CountTxt;
        [SerializeField] protected Button Btn;
        [SerializeField] protected Image Img;
        [SerializeField] protected GameObject SelectBox;
        [SerializeField] protected Text UniqueTxt;
        [SerializeField] protected Text FunctionTxt;

        /// <summary>
        /// Owned outbuilding shown by the row. The click handler reads ConfigId and UId from it, so
        /// SetData must run before the button is pressed.
        /// </summary>
        private OutBuildingInfo _data;
        
        /// <summary>
        /// Static, so all rows share it; listeners receive the clicked row's UId.
        /// </summary>
        public static Action<long> SubBuildClick;
        private static Action bdc;

        private void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            var value = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(_data.ConfigId);
            // Zero material cost routes the click through a confirm dialog. Cancel only hides the
            // dialog without posting anything.
            if (value.MaterialCost == 0)
            {
                MessageBoxManager.Show(new MessageBoxInfo()
                {
                    Contents = LangUtil.GetString("您正在使用的是无法合成的附属设施，必须使用特殊道具才能卸下，是否继续？"),
                    ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                    ConfirnAction = () =>
                    {
                        Utility.SafePostEvent(SubBuildClick, _data.UId);
                    },
                    CancelText = LangUtil.GetString("UI_Button_Cancel"),
                    CancelAction = () =>
                    {
                       MessageBoxManager.BoxHide();
                    }
                });
            }
            else
            {
                Utility.SafePostEvent(SubBuildClick,_data.UId);    
            }
        }

        public void SetData(OutBuildingInfo obi,int buildingId)
        {
            _data = obi;
            // Delegates to the int overload with the config id; that overload also needs _data for
            // the count label.
            SetData(_data.ConfigId, buildingId);
            
        }

        /// <summary>
        /// Reads _data.Count, so _data must already have been stored by the OutBuildingInfo
        /// overload before this runs.
        /// </summary>
        public void SetData(int id,int buildingId)
        {
            var value = GdsManager.Instance.GetGds<GdsOutbuildings>().GetItemById(id);
            NameTxt.text = LangUtil.GetString("UI_Common_Lv{0}", value.Level.ToString())+ " " + LangUtil.GetString(value.Name);
            if (value.GroupMax == 1)
            {
                UniqueTxt.gameObject.SetActive(true);
            }
            else
            {
                UniqueTxt.gameObject.SetActive(false);
            }

            // With no function entries, the description goes to DetailTxt. Otherwise DetailTxt is
            // hidden and FunctionTxt shows the text from GetFunctionDetails.
            if (value.Functions == string.Empty)
            {
                DetailTxt.text = LangUtil.GetString(value.Description);
            }
            else
            {
                DetailTxt.gameObject.SetActive(false);
                FunctionTxt.text = GetFunctionDetails(value, buildingId);
                FunctionTxt.gameObject.SetActive(true);
            }
            CountTxt.text = _data.Count.ToString();
            Img.sprite = CODUtil.GetAncillarySpriteByName(value.Icon);
        }
        /// <summary>
        /// Functions is split on '|' into "buildingId;functionId" entries. The first entry that
        /// matches buildingId and has a non-empty function id replaces the description with that
        /// function's introduction plus a newline; with no match, the localized description is
        /// returned. Example: "101;5|102;7" with buildingId 101 formats function 5 and stops. Each
        /// entry needs a ';' and numeric ids, since indexing and int.Parse are unchecked.
        /// </summary>
        public string GetFunctionDetails(Outbuildings value, int buildingId)
        {
            string str = LangUtil.GetString(value.Description);
            if (value.Functions != string.Empty)
            {
                string[] functions = value.Functions.Split('|');
                for (var i = 0; i < functions.Length; i++)
                {
                    string[] subs = functions[i].Split(';');
                    if (subs[1] != string.Empty &&
                        int.Parse(subs[0]) == buildingId)
                    {
                        str = string.Empty;
                        string obdvalue1 = null;
                        string obdvalue2 = null;
                        OutbuildingsFunction obf =
                            GdsManager.Instance.GetGds<GdsOutbuildingsFunction>().GetItemById(int.Parse(subs[1]));
                        // Type 0 gives no argument, type 1 a localized key, and type 2 the literal
                        // value; unknown types also give none.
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
                        // The introduction is formatted with both arguments or with the first
                        // alone. If the first is missing, the entry yields just a newline.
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
                        break;
                    }
                    
                }
            }

            return str;
        }
    }
}
