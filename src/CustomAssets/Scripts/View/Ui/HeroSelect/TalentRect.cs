using System;
using System.Linq;
using CustomAssets.Scripts.ModelView.Ui.Hero;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    /// <summary>
    /// One talent node of the potential card; PosId is set in the inspector.
    /// </summary>
    public class TalentRect : MonoBehaviour
    {
        public static Action<TalentRect> OnTalentRectClick;

        public int PosId;

        [SerializeField] protected Button Btn;
        [SerializeField] protected GameObject SelectImg;
        [SerializeField] protected GameObject CompleteImg;

        private HeroTalent _data;
        private TalentType _type;

        private void Start()
        {
            Btn.onClick.AddListener(() => OnTalentRectClick?.Invoke(this));
        }

        public void SetData(HeroTalent data)
        {
            _data = data;
        }

        public HeroTalent GetData()
        {
            return _data;
        }

        /// <summary>
        /// A learned talent shows its complete mark.
        /// </summary>
        public void SetType(TalentType type)
        {
            _type = type;
            CompleteImg.SetActive(type == TalentType.Complete);
        }

        public TalentType GetTalentType()
        {
            return _type;
        }

        public void SetSelect(bool select)
        {
            SelectImg.SetActive(select);
        }

        /// <summary>
        /// The positions that must be complete before this one can be learnt.
        /// </summary>
        public int[] GetFrontIds()
        {
            return _data == null ? new int[0] : _data.PrePoint.ToArray();
        }
    }
}
