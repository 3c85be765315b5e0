/*
 * Holds the weapon and scene references for a 3D weapon display, plus a map from model transforms
 * to on-screen WeaponModelMarkBtn buttons. Update projects each mapped transform to screen space
 * with the given camera and places its button there, offset by half the UI parent's size.
 * SetCamera and SetUiParent supply what Update needs, and SetSelectIndex moves the highlight
 * between button groups by index. OnDestroy destroys every button in the map.
 */
using System.Collections.Generic;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    /// <summary>
    /// 武器展示3d
    /// </summary>
    public class WeaponModel : MonoBehaviour
    {
        [SerializeField]
        protected WeaponModelMark[] Marks;

        [SerializeField]
        protected WeaponModelMarkBtn Btns;

        private WeaponInfo _wi;
        /// <summary>
        /// The key is a 3D point on the model and the value is the UI button that follows it;
        /// several buttons may share one Index.
        /// </summary>
        private readonly Dictionary<Transform, WeaponModelMarkBtn> _btndic = new Dictionary<Transform, WeaponModelMarkBtn>();
        private Camera _cam;
        private RectTransform _par;
        private Vector3 _delv3;
        private bool _showUi;
        private int _currentSelectIndex;

        private void OnDestroy()
        {
            // Each mapped button object is destroyed along with the display.
            foreach (var btn in _btndic)
            {
                Destroy(btn.Value.gameObject);
            }
            _btndic.Clear();
        }

        public void AddMark(bool showui = true)
        {
            // Marks are grouped by Index; for example, marks a and b with index 1 and mark c with
            // index 2 give 1 mapped to a and b, and 2 mapped to c.
            Dictionary<int, List<WeaponModelMark>> mapdic = new Dictionary<int, List<WeaponModelMark>>();
            foreach (var mark in Marks)
            {
                if (mapdic.ContainsKey(mark.Index))
                {
                    mapdic[mark.Index].Add(mark);
                }
                else
                {
                    List<WeaponModelMark> list = new List<WeaponModelMark> {mark};
                    mapdic.Add(mark.Index, list);
                }
            }
            Update();
        }

        public void SetData(WeaponInfo wi)
        {
            _wi = wi;
        }

        public WeaponInfo GetData()
        {
            return _wi;
        }

        public void SetCamera(Camera cam)
        {
            _cam = cam;
        }

        public void SetUiParent(RectTransform rt)
        {
            _par = rt;
            // Half the parent's size: a 1280 by 720 parent gives (640, 360), which converts screen
            // coordinates (origin at the bottom-left) into offsets from the parent's centre.
            _delv3 = new Vector3(rt.rect.width, rt.rect.height)*0.5f;
        }

        /// <summary>
        /// Deselects the buttons of the old index, then selects those of the new one.
        /// </summary>
        public void SetSelectIndex(int index)
        {
            foreach (var btn in _btndic)
            {
                // When the old and new index are equal, the deselect is followed by a select, so
                // those buttons stay selected.
                if (btn.Value.Index == _currentSelectIndex)
                {
                    btn.Value.SetSelect(false);
                }
                if (btn.Value.Index == index)
                {
                    btn.Value.SetSelect(true);
                }
            }
            _currentSelectIndex = index;
        }

        private void Update()
        {
            // The buttons do not move while _showUi is false.
            if (_showUi)
            {
                foreach (var btn in _btndic)
                {
                    var v3 = _cam.WorldToScreenPoint(btn.Key.position);
                    btn.Value.transform.localPosition = v3 - _delv3;
                }
            }
        }
    }
}
