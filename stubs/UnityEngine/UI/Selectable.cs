// Stand-in for UnityEngine.UI.Selectable: a UI element that takes input while interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool _interactable = true;

        [SerializeField]
        private Graphic _targetGraphic;

        public Image image
        {
            get { return _targetGraphic as Image; }
        }

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        // As in Unity, a selectable without a target graphic takes the graphic on its own object.
        protected override void Awake()
        {
            if (_targetGraphic == null)
            {
                _targetGraphic = GetComponent<Graphic>();
            }
        }

        public virtual bool IsInteractable()
        {
            return _interactable;
        }
    }
}
