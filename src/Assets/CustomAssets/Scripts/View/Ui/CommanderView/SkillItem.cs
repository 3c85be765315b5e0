/*
 * One commander skill entry. InitView stores the skill row and unlock level, shows the name and
 * icon, and shows the lock marker while the player's level is below the unlock level. A click is
 * broadcast through the static OnClickAction to every enabled SkillItem and to CommanderView. Each
 * item turns its highlight on only when it is the item clicked, so the highlight follows the last
 * click.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.CommanderView
{
    /// <summary>
    /// 技能条目
    /// </summary>
    public class SkillItem : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances. Items subscribe in OnEnable and unsubscribe in OnDisable, so a
        /// disabled item keeps its last highlight state.
        /// </summary>
        public static System.Action<SkillItem> OnClickAction;

        [SerializeField]
        protected Button ClickBtn;

        [SerializeField]
        protected GameObject Lock;
        [SerializeField]
        protected Image Selected;
        [SerializeField]
        protected Image SkillIcon;
        [SerializeField]
        protected Text SkillName;

        public bool IsLocked { get; private set; }
        public bool IsSelected { get; private set; }

        public PVESkillList Data { get; private set; }

        public int UnlockLevel { get; private set; }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so re-enabling does not register the click
            // twice.
            ClickBtn.onClick.AddListener(OnClick);
            OnClickAction += DoClickAction;
        }

        private void OnDisable()
        {
            ClickBtn.onClick.RemoveListener(OnClick);
            OnClickAction -= DoClickAction;
        }

        private void OnClick()
        {
            Utility.SafePostEvent(OnClickAction, this);
        }

        private void DoClickAction(SkillItem item)
        {
            // Compares references, so only the clicked instance turns its highlight on and every
            // other enabled item turns it off.
            var result = item == this;
            IsSelected = result;
            Selected.gameObject.SetActive(result);
        }

        public void InitView(PVESkillList skillData, int unlockLevel)
        {
            this.Data = skillData;
            this.UnlockLevel = unlockLevel;
            int level = PlayerModel.PlayerData.CurrentLevel;
            // A level equal to unlockLevel counts as unlocked: at level 10 a skill with unlock 10
            // is open, while at level 9 it is locked. The lock is computed only here, so it does
            // not change if the player levels up while the entry is shown.
            IsLocked = level < unlockLevel;
            IsSelected = false;
            Selected.gameObject.SetActive(IsSelected);
            Lock.SetActive(IsLocked);
            SkillName.text = LangUtil.GetString(skillData.Name);
            SkillIcon.sprite =
                CODUtil.GetSkillSpriteByName(skillData.Icon);
            SkillIcon.SetNativeSize();
        }
    }
}
