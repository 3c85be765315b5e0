/*
 * Unlock-info window built on a LockAreaModelView passed to SetData. Each getter asks that view's
 * GetUnlockCondition afresh for the required building type id and level. The name getter maps the
 * type id through PlayerModel.PlayerData.GetBuildingNameByTypeId.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.Player;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity
{
    public class InnerCityUnlockInfoModelView : WindowModelViewBase
    {
        private LockAreaModelView _lockAreaModelView;

        public LockAreaModelView LockAreaModelView
        {
            get { return _lockAreaModelView; }
        }

        /// <summary>
        /// Calls are valid only after SetData has stored a LockAreaModelView, and results change
        /// whenever its unlock condition does.
        /// </summary>
        public int GetUnLockBuildLevel()
        {
            int unlockTypeId, unlockLeverl;
            _lockAreaModelView.GetUnlockCondition(out unlockTypeId, out unlockLeverl);
            return unlockLeverl;
        }
        public string GetUnLockBuildName()
        {
            int unlockTypeId, unlockLeverl;
            _lockAreaModelView.GetUnlockCondition(out unlockTypeId, out unlockLeverl);
            string name = PlayerModel.PlayerData.GetBuildingNameByTypeId(unlockTypeId);
            return name;
        }

        public int GetBuildTypeId()
        {
            int unlockTypeId, unlockLeverl;
            _lockAreaModelView.GetUnlockCondition(out unlockTypeId, out unlockLeverl);
            return unlockTypeId;
        }

        public override void SetData(object obj)
        {
            base.SetData(obj);
            _lockAreaModelView = (LockAreaModelView)obj;
           
        }
    }
}
