/*
 * Shows one day of a daily activity: its number, a localized day label, the items of a drop-show
 * entry, and a button whose state SetAble and SetGetReward switch. SetData always leaves the
 * button disabled with the UI_Button_NoSign text. A click only broadcasts the day index through
 * the static OnDailyRectClick, and any response is left to its listeners.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using CustomAssets.Scripts.View.Ui.BackPackView;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.activity
{



    public class ActivityDailyRect : MonoBehaviour
    {
        [SerializeField] protected Text NumTxt;
        [SerializeField] protected Text DayTxt; 
        [SerializeField] protected RectTransform RectBox;
        [SerializeField] protected ItemRect Rect;
        [SerializeField] protected Button Btn;
        [SerializeField] protected Text BtnTxt;

        private int _index;
        public static System.Action<int> OnDailyRectClick;
        void Start()
        {
            Btn.onClick.AddListener(OnBtnClick);
        }

        void OnBtnClick()
        {
            OnDailyRectClick.SafePostEvent(_index);
        }

        public void SetData(int index, int dropshowid)
        {
            _index = index;
            Btn.interactable = false;
            BtnTxt.text = LangUtil.GetString("UI_Button_NoSign");
            NumTxt.text = index.ToString();
            // The key is built from the index, so day 3 reads "UI_Activity_Day3".
            DayTxt.text = LangUtil.GetString("UI_Activity_Day" + index);
            var setting = GdsManager.Instance.GetGds<GdsDropShow>().GetItemById(dropshowid);
            // Each call appends one scaled copy of the Rect template per item to RectBox and does
            // not clear earlier copies. setting.Count must hold at least as many entries as
            // setting.ItemId.
            for (int i = 0; i < setting.ItemId.Count; i++)
            {
                var rect = Assets.CustomAssets.Scripts.Foundation.Common.Utility.AddChildAsLastSibling(Rect, RectBox);
                rect.transform.localScale = Vector3.one * 0.55f;
                rect.SetItemId(setting.ItemId[i]);
                rect.SetNum(setting.Count[i]);
            }
        }

        public int GetIndex()
        {
            return this._index;
        }

        public void SetAble()
        {
            Btn.interactable = true;
            BtnTxt.text = LangUtil.GetString("UI_Button_Receive");
        }

        public void SetGetReward()
        {
            Btn.interactable = false;
            BtnTxt.text = LangUtil.GetString("UI_Activity_Text_Received");
        }
    }
}
