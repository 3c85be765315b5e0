using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    /// <summary>
    /// Window of a locked area that cannot be unlocked yet: the building and the level that the
    /// next unlock needs.
    /// </summary>
    public class InnerCityUnlockInfoView : Window<InnerCityUnlockInfoModelView>
    {
        [SerializeField] protected Text BuildNameTxt;
        [SerializeField] protected Text BuildLevelTxt;
        [SerializeField] protected Button CloseBtn;

        private void Start()
        {
            CloseBtn.onClick.AddListener(OnCloseClick);
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            BuildNameTxt.text = LangUtil.GetString(ModelView.GetUnLockBuildName());
            BuildLevelTxt.text = ModelView.GetUnLockBuildLevel().ToString();
        }

        private void OnCloseClick()
        {
            Close(WindowAni.CloseAniNone);
        }
    }
}
