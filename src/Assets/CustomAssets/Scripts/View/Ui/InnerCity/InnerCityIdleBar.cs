/*
 * Small idle indicator for one building queue. Init chooses the icon for the queue type. SetData
 * stores the building and shows the full state. A click on the icon opens a window chosen by the
 * queue type saved in Init.
 */
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    public class InnerCityIdleBar : MonoBehaviour
    {
        [SerializeField]
        protected Animator Animator;
        [SerializeField]
        protected Image IconImage;
        [SerializeField]
        protected Image BarImage;
        [SerializeField]
        protected Button Btn;

        BuildingBaseModelView _buildingBaseModelView;
        QueueType _queueType;
        protected void OnEnable()
        {
            // The listener is added on enable and removed on disable, so activating the object
            // again never attaches OnIconClick twice.
            Btn.onClick.AddListener(OnIconClick);
        }
        protected void OnDisable()
        {
            Btn.onClick.RemoveListener(OnIconClick);
        }
        /// <summary>
        /// Only CureSolider replaces the sprite; every queue type then resizes the image to its
        /// current sprite.
        /// </summary>
        public void Init(QueueType queueType)
        {
            _queueType = queueType;
            switch (queueType)
            {
                case QueueType.ArmsBuild:
                    break;
                case QueueType.CureSolider:
                    IconImage.sprite = CODUtil.GetSpriteByName("icon_time_Wt");
                    break;
                default:
                    break;
            }
            IconImage.SetNativeSize();
        }

        public void SetData(BuildingBaseModelView buildingBaseModelView)
        {
            _buildingBaseModelView = buildingBaseModelView;
            // Hiding the bar and setting isFull to true is the only state SetData produces,
            // whatever the building's data.
            BarImage.gameObject.SetActive(false);
            Animator.SetBool("isFull", true);
        }

        private void OnIconClick()
        {
            // Only CureSolider reacts, by opening the hospital view; ArmsBuild and any other type
            // ignore the click.
            switch (_queueType)
            {
                case QueueType.ArmsBuild:
                    break;
                case QueueType.CureSolider:
                    CODWindowManager.Instance.Open(UiViewEnum.HospitalNewView, null);
                    break;
                default:
                    break;
            }
        }
    }
}
