/*
 * Shows the icon of a part fitted in a weapon slot. The image's original sprite is remembered the
 * first time an icon replaces it, so that clearing the slot restores it.
 */
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UnityEngine;
using UnityEngine.UI;
using UFramework;
using Assets.CustomAssets.Scripts.Model.Gds;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    /// <summary>
    /// 武器安装的零件槽
    /// </summary>
    public class WeaponPartsRect : MonoBehaviour
    {
        [SerializeField]
        protected Image Img;

        private Sprite _tmp;

        public void SetData(int id)
        {
            // An id of 0 or below means an empty slot; otherwise the first PartsItem config whose
            // Param1 equals the id is shown, and if none matches, the image is unchanged.
            if (id<=0)
            {
                SetData(null);
            }
            else
            {
                var allitems=GdsManager.Instance.GetGds<GdsItem>().GetAllItem();
                foreach (var kv in allitems)
                {
                    if (kv.Value.Behavior==ItemBehavior.PartsItem.ToString()&&kv.Value.Param1==id)
                    {
                        SetData(kv.Value);
                        break;
                    }
                }
            }
        }

        public void SetData(Item it)
        {
            if (it==null)
            {
                // If no icon was ever set, _tmp is null and the image still shows its original
                // sprite.
                if (_tmp!=null)
                {
                    Img.sprite = _tmp;
                }
            }
            else
            {
                // Only the first replacement is saved, so later icons never overwrite the
                // remembered original.
                if (_tmp==null)
                {
                    _tmp = Img.sprite;
                }
                Img.sprite = CODUtil.GetItemSpriteByName(it.Icon);
            }
        }
    }
}
