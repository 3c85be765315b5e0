/*
 * Fills a gacha hero card from the GdsHeroList configuration row for a hero id, showing the
 * localized name, an arms-type icon and a star row.
 */
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.GaCha
{
    public class GaChaHeroCard : MonoBehaviour
    {
        [SerializeField]
        protected Text NameTxt;

        [SerializeField]
        protected Text LevelTxt;

        [SerializeField]
        protected Image PeopleImg;

        [SerializeField]
        protected Image TypeImg;

        [SerializeField]
        protected StarGroup Stars;

        /// <summary>
        /// Forwards to SetData(herodataid), so both call forms produce the same card.
        /// </summary>
        public void SetData(int herodataid, int isadd)
        {
            SetData(herodataid);
        }

        public void SetData(int herodataid)
        {
            var herodata = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(herodataid);
            NameTxt.text = LangUtil.GetString(herodata.Name);
            // The icon comes from the first ArmsType entry only and is loaded synchronously; the
            // image is then sized to the sprite.
            TypeImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(CODUtil.GetTypeIconByType(herodata.ArmsType[0]));
            TypeImg.SetNativeSize();
            // The star row is capped at StarMax and filled to StarMin, so a hero rated 3 to 5
            // stars shows 3 of 5.
            Stars.SetMax(herodata.StarMax);
            Stars.SetStar(herodata.StarMin);
        }
    }
}
