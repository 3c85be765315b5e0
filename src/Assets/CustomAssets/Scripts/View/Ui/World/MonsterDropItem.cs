/*
 * Shows one item as an icon in a monster's drop list. InitWithConf loads the sprite from the
 * item's Icon path under Ui/Items/Sprites and stores the config in _conf.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.World
{
    public class MonsterDropItem : MonoBehaviour
    {
        [SerializeField]
        protected Image IconSprite;
        //名字待用
        [SerializeField]
        protected Text Num;

        private Item _conf;
        public void InitWithConf(Item conf)
        {
            IconSprite.sprite = Foundation.Res.Assets.Load<Sprite>("Ui/Items/Sprites/" + conf.Icon);
            _conf = conf;
        }
    }
}
