using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Formation
{
    /// <summary>
    /// One slot of the formation board: the hero standing on it, whether it is the plane row, and
    /// its colour while a hero is dragged over it.
    /// </summary>
    public class FormationHexagonRect : MonoBehaviour
    {
        private static readonly Color NormalColor = Color.white;
        private static readonly Color AbleColor = Color.green;
        private static readonly Color UnableColor = Color.red;

        [SerializeField] protected Renderer Hexagon;

        private bool _isPlane;
        private bool _able;

        public int Id { get; set; }

        public ProtoHero Herodata { get; set; }

        public void SetPlane(bool isPlane)
        {
            _isPlane = isPlane;
        }

        public bool GetIsPlane()
        {
            return _isPlane;
        }

        /// <summary>
        /// Marks whether the dragged hero may be dropped here.
        /// </summary>
        public void SetAble(bool able)
        {
            _able = able;
            Hexagon.material.SetColor("_Color", able ? AbleColor : UnableColor);
        }

        public bool GetAble()
        {
            return _able;
        }

        public void ResetColor()
        {
            Hexagon.material.SetColor("_Color", NormalColor);
        }
    }
}
