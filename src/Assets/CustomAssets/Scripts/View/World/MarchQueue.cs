/*
 * Shows one march as a queue row: position text, remaining time, a progress slider and a type
 * icon, with buttons to speed up, recall or focus the march. SetMarchInfo stores the march, shows
 * the row and builds the state-dependent parts once through UpdateView. After that, Update
 * recomputes the countdown and slider every frame from server time. When there is no march, or a
 * returning march has passed its end time, Update hides the row and posts the queue-delete event.
 * Button listeners are added in OnEnable and removed in OnDisable, so handlers exist only while
 * the row is active.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.CustomAssets.Scripts.View.World
{
    public class MarchQueue : MonoBehaviour
    {
        #region ui

        [SerializeField]
        protected Text PosText;

        [SerializeField]
        protected Text TimeText;

        [SerializeField]
        protected Button SpeedUpButton;

        [SerializeField]
        protected Image TypeIcon;

        [SerializeField]
        protected Slider TimeSlider;

        [SerializeField]
        protected Button ReturnButton;

        [SerializeField]
        protected Button ToMarchButton;
        #endregion

        public MarchInfo CurrentMarch;

        public static Action<string> MarchQueueFinishedAction;
        // Update is called once per frame
        public void Update()
        {
            float p = 0f;
            // Falls back to 0 when no march is set, so the value is defined even on the branch
            // that hides the row.
            float totalTime = CurrentMarch != null ? CurrentMarch.TotalTime : 0f;
            // Only a GoBack march is dropped when its end time passes; other states stay visible
            // and fall through to the zero or collect-time handling below.
            if (CurrentMarch == null || (CurrentMarch.EndTime < Utility.GetServerTime() && CurrentMarch.MarchState == MarchState.GoBack))
            {
                gameObject.SetActive(false);
                Utility.SafePostEvent(Model.ClientSync.EventHelper.OnMarchQueueDelete);
            }
            else
            {
                // The difference is in milliseconds and is cut to whole seconds, for example 65400
                // ms left gives 65.
                int time = (int)(CurrentMarch.EndTime - Utility.GetServerTime()) / 1000;
                if (time <= 0)
                {
                    // Once travel time is over, a collecting march switches to its own collect
                    // countdown, and the collect total is multiplied by 1000 to match the
                    // millisecond scale used on the progress line.
                    if (CurrentMarch.MarchState == MarchState.Collect && CurrentMarch.MarchCollect != null)
                    {
                        time = CurrentMarch.GetLeftCollectTime();
                        totalTime = CurrentMarch.GetCollectTotalTime() * 1000f;
                    }
                    else
                    {
                        time = 0;
                    }
                }

                // A battle has no meaningful countdown, so it shows the combat label with a full
                // slider.
                if (CurrentMarch.MarchState == MarchState.Battle)
                {
                    TimeText.text = LangUtil.GetString("IDS_World_Status_Combat");
                    TimeSlider.value = 1;
                }
                else
                {
                    TimeText.text = CommonUtils.SecondToString(time);
                    // Elapsed fraction of the total, for example totalTime 120000 with 30 seconds
                    // left gives (120000 - 30000) / 120000 = 0.75.
                    p = (totalTime - time * 1000f) / totalTime;
                    TimeSlider.value = p;
                }
            }
        }

        /// <summary>
        /// Activating the object also lets Update start running for the new march.
        /// </summary>
        public void SetMarchInfo(MarchInfo marchInfo)
        {

            CurrentMarch = marchInfo;
            gameObject.SetActive(true);

            UpdateView();
        }

        private void UpdateView()
        {
            // The default icon stays for any state the switch does not match.
            string iconName = "icon_airplane";//march
            switch (CurrentMarch.MarchState)
            {
                case MarchState.GoOut:
                    ReturnButton.gameObject.SetActive(false);
                    SpeedUpButton.gameObject.SetActive(true);
                    PosText.text = LangUtil.GetString("UI_World_Info_Moving", CurrentMarch.To.X.ToString(), CurrentMarch.To.Z.ToString());
                    iconName = "icon_airplane";
                    break;
                case MarchState.Battle:
                    ReturnButton.gameObject.SetActive(false);
                    SpeedUpButton.gameObject.SetActive(false);
                    PosText.text = LangUtil.GetString("UI_World_Info_Attacking", CurrentMarch.To.X.ToString(), CurrentMarch.To.Z.ToString());
                    iconName = "icon_airplane";//march
                    break;
                case MarchState.GoBack:
                    ReturnButton.gameObject.SetActive(false);
                    SpeedUpButton.gameObject.SetActive(true);
                    PosText.text = LangUtil.GetString("UI_World_Info_Returning");
                    iconName = "icon_airplane";//march
                    break;
                case MarchState.Station:
                    ReturnButton.gameObject.SetActive(true);
                    SpeedUpButton.gameObject.SetActive(false);
                    PosText.text = LangUtil.GetString("UI_World_Info_Collecting");
                    iconName = "icon_airplane";//march
                    break;
                case MarchState.Collect:
                    ReturnButton.gameObject.SetActive(true);
                    SpeedUpButton.gameObject.SetActive(false);
                    PosText.text = LangUtil.GetString("UI_World_Info_Collecting");
                    // Without collect data, the default icon is kept.
                    if (CurrentMarch.MarchCollect != null)
                    switch (CurrentMarch.MarchCollect.ResType)
                    {
                        case ResourceType.Can:
                            iconName = "icon_FoodManufacturer";
                            break;
                        case ResourceType.Oil:
                            iconName = "icon_refinery";
                            break;
                        case ResourceType.Steel:
                            iconName = "icon_SteelPlant";
                            break;
                        case ResourceType.Tombarthite:
                            iconName = "icon_airplane";
                            break;
                    }
                    break;
            }

            // The icon name is resolved to a full path before loading the sprite.
            string newIconPath = FileUtil.GetFileFullPath(iconName);
            TypeIcon.sprite = Foundation.Res.Assets.Load<Sprite>(newIconPath);
        }

        /// <summary>
        /// Paired with OnDisable so re-enabling the row never adds a second copy of each listener.
        /// </summary>
        protected void OnEnable()
        {
            SpeedUpButton.onClick.AddListener(SpeedUpClick);
            ReturnButton.onClick.AddListener(OnReturnClick);
            ToMarchButton.onClick.AddListener(OnToMarchClick);
        }

        protected void OnDisable()
        {
            SpeedUpButton.onClick.RemoveListener(SpeedUpClick);
            ReturnButton.onClick.RemoveListener(OnReturnClick);
            ToMarchButton.onClick.RemoveListener(OnToMarchClick);
        }
        private void OnToMarchClick()
        {
            EDebug.Log("OnToMarchClick");
            // Posts the click event carrying the current march, and leaves the handling to its
            // listeners.
            Utility.SafePostEvent(WorldMapView.ClickMarchArmy, CurrentMarch);
        }
        private void OnReturnClick()
        {
            // Asks for confirmation first; the return request is only sent from OnReturnMarch when
            // the user confirms.
            MessageBoxManager.Show(new MessageBoxInfo
            {
                Contents = LangUtil.GetString("IDS_World_Troop_Return"),
                ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                ConfirnAction = OnReturnMarch
            });
        }

        private void OnReturnMarch()
        {
            // Sends the return request by march id; this row changes only when it gets new march
            // data.
            PlayerNetManager.ReturnMarch(CurrentMarch.MarchId);
        }

        private void SpeedUpClick()
        {
            Debug.Log("SpeedUpClick");
            // Speed-up handling, item choice included, is delegated to CommonViewUtil with the
            // current march.
            CommonViewUtil.MarchQueueSpeedUp(CurrentMarch);
        }
    }
}
