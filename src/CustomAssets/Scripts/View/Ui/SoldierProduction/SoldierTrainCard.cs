/*
 * Card for one training queue entry. SetQueue stores the entry, shows its remaining count and sets
 * the icon from the army's game data. The cancel button sends a cancel request for the stored
 * entry's id, so SetQueue has to run before a click.
 */
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction
{
    public class SoldierTrainCard : MonoBehaviour
    {
        [SerializeField] protected Text TrainNum;
        [SerializeField] protected Button CancleBtn;
        [SerializeField] protected Image TrainImg;
        private Com.Albetro.Cod.Protocol.ArmyQueue _paq;

        private void Start()
        {
            if (CancleBtn != null)
            {
                CancleBtn.onClick.AddListener(OnCancleClick);
            }
        }

        private void OnCancleClick()
        {
            PlayerNetManager.CancelTrainArmy(_paq.Id);
        }

        public void SetQueue(Com.Albetro.Cod.Protocol.ArmyQueue que)
        {
            _paq = que;
            if (TrainNum != null)
            {
                // Format "n0" adds group separators and no decimals, e.g. 12345 shows as 12,345
                // under a culture that uses commas.
                TrainNum.text = que.LeftCount.ToString("n0");
            }
            var gdsArmyInfo = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(que.ArmyId);
            if (gdsArmyInfo == null)
            {
                // An unknown army id leaves the count set but keeps the previous sprite.
                return;
            }
            TrainImg.sprite = CODUtil.GetSoldierSpriteByName(gdsArmyInfo.IconS);
        }
    }
}
