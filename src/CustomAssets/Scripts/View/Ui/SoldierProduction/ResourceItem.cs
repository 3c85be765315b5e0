/*
 * Shows one resource cost line. SetResourceType stores the per-unit amount, caches the player's
 * total of that resource and loads its icon. SetCount multiplies the amount by a unit count and
 * colours the result red when it exceeds that total. SetResourceType must run before SetCount.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction
{
    public class ResourceItem : MonoBehaviour
    {
        [SerializeField]
        protected Image Img;
        [SerializeField]
        protected Text NumTxt;
        public int Count;
        private int _num;
        private long _max;

        public void SetResourceType(ResourceType ty, int num)
        {
            _num = num;
            _max = PlayerModel.PlayerData.GetAllResourceByResourceType(ty);
            Img.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(CODUtil.GetResIconByType(ty));
            Img.SetNativeSize();
        }

        public void SetCount(int count)
        {
            // For example, _num 500 and count 3 give Count 1500. If _max is 1200, the value is
            // shown in red, formatted with group separators.
            Count = _num*count;
            if (Count > _max)
            {
                NumTxt.text = "<color=#ff0000>" + Count.ToString("n0") + "</color>";
            }
            else
            {
                NumTxt.text = Count.ToString("n0");
            }
        }
    }
}
