using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Formation
{
    /// <summary>
    /// A hero's figure on the formation board, showing either the hero or its troops.
    /// </summary>
    public class FormationDragRect : MonoBehaviour
    {
        [SerializeField] protected GameObject Hero;
        [SerializeField] protected GameObject Troops;

        private ProtoHero _ph;
        private bool _isShow;

        public void SetData(ProtoHero ph, bool isShow)
        {
            _ph = ph;
            SetIsShow(isShow);
        }

        public ProtoHero GetData()
        {
            return _ph;
        }

        public ArmsData GetArmsData()
        {
            return GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_ph.ArmsId);
        }

        /// <summary>
        /// True shows the hero, false its troops.
        /// </summary>
        public void SetIsShow(bool isShow)
        {
            _isShow = isShow;
            Hero.SetActive(isShow);
            Troops.SetActive(!isShow);
        }

        public bool GetIsShow()
        {
            return _isShow;
        }

        /// <summary>
        /// Forgets the hero; with destroy, the figure leaves the board.
        /// </summary>
        public void Clear(bool destroy)
        {
            _ph = null;
            if (destroy)
            {
                Destroy(gameObject);
            }
        }
    }
}
