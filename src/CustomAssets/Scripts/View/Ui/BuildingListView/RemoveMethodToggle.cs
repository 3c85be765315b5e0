/*
 * Fills one option of the removal panel from an outbuilding config. The without-item option shows
 * the material gained; the with-item option shows the outbuilding itself and the item with config
 * id 99. The type argument is cast to RemoveType, and values other than NoItem and WithItem change
 * nothing.
 */
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;
using UFramework;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    public class RemoveMethodToggle : MonoBehaviour
    {
        [SerializeField] protected Text MaterielNumTxt;
        [SerializeField] protected Text ResourceTxt;
        [SerializeField] protected ResourceItem Item;
        [SerializeField] protected ResourceItem OutBuildingItem;
        

        public void SetData(Outbuildings obt,int type)
        {
            switch ((RemoveType)type)
            {
                case RemoveType.NoItem:
                    MaterielNumTxt.text = obt.MaterialGain.ToString();
                    break;
                case RemoveType.WithItem:
                    OutBuildingItem.SetData(obt);
                    
                    // The player's own copy of item 99 is preferred; without one, the config row
                    // for that id is displayed instead.
                    var protoItem1 = PlayerModel.PlayerData.GetProtoItemByCfgId(99);
                    if (protoItem1 != null)
                    {
                        Item.SetData(protoItem1);
                    }
                    else
                    {
                        var item1 = GdsManager.Instance.GetGds<GdsItem>().GetItemById(99);
                        Item.SetData(item1);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
