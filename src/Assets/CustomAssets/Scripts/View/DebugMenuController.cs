/*
 * Builds and wires an in-game debug panel whose buttons and toggles reach into other systems:
 * guide control, FPS display, audio, stored preferences, local mail, and opening specific windows.
 * OnEnable attaches every handler and builds the item buttons; OnDisable detaches handlers before
 * the panel hides. Item buttons are kept in a static dictionary keyed by menu item, so they
 * outlive a single enable cycle and are reused. Several handlers only write PlayerPrefs keys,
 * which other code reads later.
 */
using System.Collections.Generic;
using CustomAssets.Scripts.Model.Mail;
using CustomAssets.Scripts.View.Formation;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.DebugMenu;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Model;

using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Debug = UnityEngine.Debug;

namespace Assets.CustomAssets.Scripts.View
{
    public class DebugMenuController : Singleton<DebugMenuController>
    {
        /// <summary>
        /// Static, so entries survive disabling and re-enabling the panel and are shared by every
        /// instance of this component.
        /// </summary>
        public static Dictionary<DebugMenuItemBase, GameObject> ItemsObjDic = new Dictionary<DebugMenuItemBase, GameObject>();
        [SerializeField]
        protected DebugMenuItemBase[] DebugMenuItems;
        [SerializeField]
        protected Button CloseButton;
        [SerializeField]
        protected Button BtnSkip;
        [SerializeField]
        protected DebugMenuItemButton DebugMenuItemButtonPrefab;
        [SerializeField]
        protected Transform ButtonsParent;
        [SerializeField]
        protected Toggle FpsToggle;
        [SerializeField]
        protected Toggle AudioToggle;
        [SerializeField]
        protected Button ResetFirstLoginButton;
        [SerializeField]
        protected Button ResetAccountButton;
        [SerializeField]
        protected Button ResetAccountIdBtn;
        [SerializeField] protected Button BtnOpenGiftMoney;
        [SerializeField]
        protected InputField ResetAccountIdInput;
        [SerializeField]
        protected InputField FormationRectIdInput;
        [SerializeField]
        protected Button FormationRectOutputBtn;
        [SerializeField]
        protected Button SoldierProductionBtn;
        [SerializeField]
        protected Button SoldierListBtn;
        [SerializeField]
        protected Button DeleteMailButton;
        [SerializeField]
        protected Button HospitalBtn;
        [SerializeField]  protected Button ChangeToEnglishBtn;
        [SerializeField]  protected Button ChangeToChineseBtn;
        [SerializeField]  protected GameObject MainMenu;
        

        private static string LocalMailDirectoryPath
        {
            // No separator sits between "Mails" and the id, so a player id of 42 gives
            // persistentDataPath + "/Mails42".
            get { return Application.persistentDataPath+"/"+"Mails"+PlayerModel.PlayerData.Id; }
        }

        protected void OnEnable()
        {
            CloseButton.onClick.AddListener(OnCloseButton);
            BtnSkip.onClick.AddListener(OnSkip);
            FpsToggle.onValueChanged.AddListener(OnFpsToggleValueChange);

            if (AudioToggle != null)
            {
                AudioToggle.onValueChanged.AddListener(OnAudioToggleValueChange);
            }

            ResetFirstLoginButton.onClick.AddListener(OnResetFirstLoginButton);

            ResetAccountButton.onClick.AddListener(OnResetAccountButton);
            ResetAccountIdBtn.onClick.AddListener(OnResetAccountIdClick);
            // PlayerPrefs.GetInt returns 0 when "RandomUserId" has never been set, so the field
            // then shows "0".
            ResetAccountIdInput.text = PlayerPrefs.GetInt("RandomUserId").ToString();
            FormationRectOutputBtn.onClick.AddListener(OnFormationOutputClick);
            SoldierProductionBtn.onClick.AddListener(OnSoldierProductionClick);
            SoldierListBtn.onClick.AddListener(OnSoldierListClick);
            DeleteMailButton.onClick.AddListener(ClearAllLocalMails);
            HospitalBtn.onClick.AddListener(OnHospitalClick);
            ChangeToEnglishBtn.onClick.AddListener(OnChangeToEnglis);
            ChangeToChineseBtn.onClick.AddListener(OnChangeToChineseBtn);
            if (BtnOpenGiftMoney!=null)
                BtnOpenGiftMoney.onClick.AddListener(ShowGiftMoney);
            // Runs after the listeners are attached, each time the panel is enabled, and reuses
            // any buttons made on earlier enables.
            InitMenuItem();
        }

        /// <summary>
        /// Detaches the listeners added in OnEnable so a later enable does not register them a
        /// second time.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            CloseButton.onClick.RemoveListener(OnCloseButton);
            BtnSkip.onClick.RemoveListener(OnSkip);
            FpsToggle.onValueChanged.RemoveListener(OnFpsToggleValueChange);

            if (AudioToggle != null)
            {
                AudioToggle.onValueChanged.RemoveListener(OnAudioToggleValueChange);
            }

            ResetFirstLoginButton.onClick.RemoveListener(OnResetFirstLoginButton);
            ResetAccountButton.onClick.RemoveListener(OnResetAccountButton);
            ResetAccountIdBtn.onClick.RemoveListener(OnResetAccountIdClick);
            FormationRectOutputBtn.onClick.RemoveListener(OnFormationOutputClick);
            SoldierProductionBtn.onClick.RemoveListener(OnSoldierProductionClick);
            SoldierListBtn.onClick.RemoveListener(OnSoldierListClick);
            DeleteMailButton.onClick.RemoveListener(ClearAllLocalMails);
            HospitalBtn.onClick.RemoveListener(OnHospitalClick);
            if (BtnOpenGiftMoney!=null)
                BtnOpenGiftMoney.onClick.RemoveListener(ShowGiftMoney);
        }

        /// <summary>
        /// For each configured item, gets or creates its button under ButtonsParent, then binds the
        /// item's name, the item and MainMenu through SetData.
        /// </summary>
        private void InitMenuItem()
        {
            foreach (var debugMenuItemBase in DebugMenuItems)
            {
                // The first pass for an item makes its button and adds it to the dictionary, so
                // the indexer further down cannot throw.
                if (!ItemsObjDic.ContainsKey(debugMenuItemBase))
                {
                    var go = Instantiate(DebugMenuItemButtonPrefab.gameObject);
                    go.transform.SetParent(ButtonsParent);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    ItemsObjDic.Add(debugMenuItemBase, go);
                }

                // Unity's overloaded == treats a destroyed GameObject as null, so a button
                // destroyed with an earlier panel is rebuilt and replaces the stale entry.
                if (ItemsObjDic[debugMenuItemBase] == null)
                {
                    var go = Instantiate(DebugMenuItemButtonPrefab.gameObject);
                    go.transform.SetParent(ButtonsParent);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    ItemsObjDic[debugMenuItemBase] = go;
                }

                // SetData runs again on every enable, including for reused buttons, so their label
                // and bound item are refreshed.
                ItemsObjDic[debugMenuItemBase].GetComponent<DebugMenuItemButton>().SetData(debugMenuItemBase.GetItemButtonName(),debugMenuItemBase,MainMenu);
            }
        }

        /// <summary>
        /// Hiding the object triggers OnDisable, which detaches the handlers.
        /// </summary>
        private void OnCloseButton()
        {
            gameObject.SetActive(false);
        }

        private void OnFormationOutputClick()
        {
            // GameObject.Find only returns active objects, so this path works only while the
            // formation scene's root object is loaded and active.
            var obj = GameObject.Find("FormationSceneMain");
            if (obj == null)
            {
                Debug.Log("没有找到布阵场景");
                return;
            }

            var main = obj.GetComponent<FormationSceneMain>();
            if (main == null)
            {
                Debug.Log("没有找到布阵场景");
                return;
            }
            main.ShowAllIdAndXy();
        }

        private void OnSoldierProductionClick()
        {
        }

        private void OnSoldierListClick()
        {
            CODWindowManager.Instance.Open(UiViewEnum.GaChaView);
        }

        private static void OnSkip()
        {
            // Passes a fixed step value to OverGuide; its meaning is defined by ForceGuideManager.
            Singleton<ForceGuideManager>.Instance.OverGuide(99);
        }

        /// <summary>
        /// Ignores isOn; each change of the toggle calls ToggleFps once.
        /// </summary>
        private static void OnFpsToggleValueChange(bool isOn)
        {
            Singleton<FPS>.Instance.ToggleFps();
        }

        /// <summary>
        /// Ignores isOn and flips the AudioListener on this object's parent, which must have one or
        /// this throws.
        /// </summary>
        private void OnAudioToggleValueChange(bool isOn)
        {   
            var audioListener = transform.parent.GetComponent<AudioListener>();
            audioListener.enabled = !audioListener.enabled;
        }

        private void OnResetFirstLoginButton()
        {
            Singleton<ForceGuideManager>.Instance.StartGuide();
        }

        private void OnResetAccountButton()
        {
            // Clears every PlayerPrefs key, including "RandomUserId", "UUID" and "Language" used
            // elsewhere in this panel.
            PlayerPrefs.DeleteAll();
        }

        private void OnResetAccountIdClick()
        {
            // Writes the input text as a string under "UUID", while OnEnable fills the input from
            // the int key "RandomUserId".
            PlayerPrefs.SetString("UUID", ResetAccountIdInput.text);
        }

        public static void ClearAllLocalMails()
        {
            MailManager.ClearAllLocalMails();
        }

        private void OnHospitalClick()
        {
            CODWindowManager.Instance.Open(UiViewEnum.AncillaryHandbookView);
        }
        
        private void OnChangeToEnglis()
        {
            // Stores an empty string under "Language", which differs from the "cn" value written
            // by the other language button.
            PlayerPrefs.SetString("Language",string.Empty );
        }
        private void OnChangeToChineseBtn()
        {
            PlayerPrefs.SetString("Language","cn" );
        }

        /// <summary>
        /// Opens the window on the Popup layer, raises OnOpenActivity with 1 when it has
        /// subscribers, then hides this panel.
        /// </summary>
        private void ShowGiftMoney()
        {
            CODWindowManager.Instance.Open(UiViewEnum.ActivityGiftMoneyView, null, WindowLayer.Popup);
            if(EventHelper.OnOpenActivity!=null)
                EventHelper.OnOpenActivity(1);
            OnCloseButton();
        }
    }
}
