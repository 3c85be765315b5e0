/*
 * Places a UI label over a world object and shows its name and level. RefreshPos converts the
 * target's world position plus LabelOffset into canvas coordinates through
 * WorldMapView.WorldCamera. It runs when SetTarget is called, on each ChangePosPost event while
 * enabled, and once on the first Update. SetText picks the name color and background from a
 * numeric code.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.View.World;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class BuildingNameView : MonoBehaviour
    {
        [SerializeField]
        private Text _LevelText;

        [SerializeField]
        private Text _nameLabel;

        [SerializeField]
        private Color DefaultColor;

        [SerializeField]
        protected List<GameObject> BgColorList;

        private Transform _targetTrans;

        private bool _freshFlag;
        [HideInInspector]
        public Vector3 LabelOffset = Vector3.zero;

        public void OnEnable()
        {
            // Subscribed only while enabled and removed in OnDisable, so a disabled or destroyed
            // label no longer receives position updates.
            ChangePosPost.ChangePosAction += RefreshPos;
        }

        public void OnDisable()
        {
            ChangePosPost.ChangePosAction -= RefreshPos;
        }

        public void SetTarget(Transform target)
        {
            _targetTrans = target;
            RefreshPos();
        }

        private void RefreshPos()
        {
            // Without a target or world camera the position is left unchanged.
            if (_targetTrans != null && WorldMapView.WorldCamera != null)
            {
                transform.localPosition = Utility.GetCanvasPositionFromWorldPosition(_targetTrans.position + LabelOffset,
                    WorldMapView.WorldCamera);
                // Moving to the first sibling makes the label draw beneath its later siblings.
                transform.SetAsFirstSibling();
            }
        }

        protected void Update()
        {
            // _freshFlag is never reset, so this repositions once, on the first Update; later
            // moves depend on SetTarget or the event.
            if (_freshFlag == false)
            {
                _freshFlag = true;
                RefreshPos();
            }
        }

        public void Hide()
        {
            Destroy(gameObject);
        }

        public void SetText(string nameStr, int color = 0)
        {
            // Every background is hidden first, then the one at index color is shown if the list
            // is long enough. Codes outside 0 to 3 keep the current label color.
            foreach (var go in BgColorList)
            {
                go.SetActive(false);
            }
            switch (color)
            {
                case 0:
                    _nameLabel.color = DefaultColor;
                    break;
                case 1:
                    _nameLabel.color = new Color(0.52156866f, 0.80784315f, 0.34509805f);
                    BgColorList[1].gameObject.SetActive(true);
                    break;
                case 2:
                    _nameLabel.color = new Color(0.8901961f,0.23921569f,0.25490198f);
                    break;
                case 3:
                    _nameLabel.color = new Color(0.2627451f,0.7137255f,0.8862745f);
                    break;
            }
            if (BgColorList.Count > color)
            {
                BgColorList[color].SetActive(true);
            }
            // Names over 15 characters keep their first 15 plus "...", so a 20-character name
            // becomes 18.
            if (nameStr.Length> 15)
            {
                nameStr = nameStr.Substring(0, 15)+"...";
            }
            _nameLabel.text = nameStr;
        }

        public void SetLevel(int level)
        {
            // The level text is optional and skipped when not assigned.
            if (_LevelText != null)
            {
                _LevelText.text = level.ToString();
            }
        }
    }
}
