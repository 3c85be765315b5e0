/*
 * While the world map is in move-city mode, colours seven hex markers, the centre plus its six
 * neighbours, green or red by whether each tile can take the city. It reports through
 * MoveButtonIsEnableAction whether every one of them is free. Update shows BanDisplay when
 * move-city mode starts and hides it when the mode ends. SetBanDisplay works out each marker's
 * tile from the map centre, with an offset that depends on row parity. SetDisPlay tests one tile,
 * tints its marker and starts that marker's looping fade once.
 */
using DG.Tweening;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.World;
using UnityEngine;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Com.Albetro.Cod.Protocol;

namespace CustomAssets.Scripts.View.World
{
    public class SelectedTileFxModel : MonoBehaviour
    {

        /// <summary>
        /// Gets true only when all seven tiles pass the check, and false otherwise.
        /// </summary>
        public static System.Action<bool> MoveButtonIsEnableAction;

        [SerializeField]
        protected GameObject BanDisplay;

        [SerializeField]
        protected GameObject Ground0;

        [SerializeField]
        protected GameObject Ground1;

        [SerializeField]
        protected GameObject Ground2;

        [SerializeField]
        protected GameObject Ground3;

        [SerializeField]
        protected GameObject Ground4;

        [SerializeField]
        protected GameObject Ground5;

        [SerializeField]
        protected GameObject Ground6;

        /// <summary>
        /// Set by SetBanDisplay once a check has run and cleared only in Start, so the first branch
        /// of Update checks at most once.
        /// </summary>
        private bool _isCheckBan;
        /// <summary>
        /// Index 0 is the centre marker and 1 to 6 are the neighbours, in the order the switch in
        /// SetBanDisplay places them.
        /// </summary>
        private Dictionary<int, GameObject> _gourndList;
        /// <summary>
        /// One fade sequence per marker index, so repeated checks never stack tweens on the same
        /// renderer.
        /// </summary>
        private Dictionary<int, Sequence> _tweenList;

        // Use this for initialization
        void Start()
        {
            if (_tweenList == null)
            {
                _tweenList = new Dictionary<int, Sequence>();
            }
            if (_gourndList == null)
            {
                _gourndList = new Dictionary<int, GameObject>() {
                    { 0, Ground0 },
                    { 1, Ground1 },
                    { 2, Ground2 },
                    { 3, Ground3 },
                    { 4, Ground4 },
                    { 5, Ground5 },
                    { 6, Ground6 },
                };
            }
            _isCheckBan = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (BanDisplay.activeSelf)
            {
                if (!WorldMapData.Instance.IsMoveCity)
                {
                    BanDisplay.SetActive(false);
                }
                else
                {
                    if (!_isCheckBan)
                    {
                        SetBanDisplay();
                    }
                }
            }

            // This runs after the first block, so when the mode starts the display is shown and
            // checked in the same frame.
            if (!BanDisplay.activeSelf && WorldMapData.Instance.IsMoveCity)
            {
                BanDisplay.SetActive(true);
                SetBanDisplay();
            }
        }

        public void SetBanDisplay()
        {

            if (WorldMapData.Instance.IsMoveCity)
            {
                _isCheckBan = true;
                bool onMove = true;
                TilePoint moveCenterPoint = WorldMapData.Instance.MapCenterPoint;
                // oddCol is true when Z is even. For centre (10,4) that gives markers 1 to 6 at
                // (10,3), (11,4), (10,5), (9,5), (9,4) and (9,3); an odd Z shifts the four
                // diagonal markers one column right.
                bool oddCol = (moveCenterPoint.Z % 2) == 0;
                foreach (KeyValuePair<int, GameObject> chlid in _gourndList)
                {
                    TilePoint coor = new TilePoint(moveCenterPoint.X, moveCenterPoint.Z);

                    switch (chlid.Key)
                    {
                        case 0:
                            coor.X = moveCenterPoint.X;
                            coor.Z = moveCenterPoint.Z;
                            break;

                        case 1:
                            coor.X = oddCol ? moveCenterPoint.X : (moveCenterPoint.X + 1);
                            coor.Z = moveCenterPoint.Z - 1;
                            break;

                        case 2:
                            coor.X = moveCenterPoint.X + 1;
                            coor.Z = moveCenterPoint.Z;
                            break;

                        case 3:
                            coor.X = oddCol ? moveCenterPoint.X : (moveCenterPoint.X + 1);
                            coor.Z = moveCenterPoint.Z + 1;
                            break;

                        case 4:
                            coor.X = oddCol ? (moveCenterPoint.X - 1) : moveCenterPoint.X;
                            coor.Z = moveCenterPoint.Z + 1;
                            break;

                        case 5:
                            coor.X = moveCenterPoint.X - 1;
                            coor.Z = moveCenterPoint.Z;
                            break;

                        case 6:
                            coor.X = oddCol ? (moveCenterPoint.X - 1) : moveCenterPoint.X;
                            coor.Z = moveCenterPoint.Z - 1;
                            break;
                    }

                    bool state = SetDisPlay(coor, chlid.Value, chlid.Key);
                    // The loop keeps going after a failure so that every marker still gets its
                    // colour.
                    if (onMove && !state)
                    {
                        onMove = false;
                    }
                }

                Utility.SafePostEvent(MoveButtonIsEnableAction, onMove);
            }
        }

        private bool SetDisPlay(TilePoint point, GameObject displayObj, int index)
        {
            TilePointData vpPos = ViewportData.Instance.GetPoint(point);
            // A tile is free when it has no point data or a None type and is plain terrain; it
            // must also not cross the border.
            bool canMove = (vpPos == null || vpPos.Type == WorldPointType.PointtypeNone) && WorldMapOrgData.Instance.IsPlain(point.X, point.Z);
            if (canMove)
            {
                canMove = !WorldMapHelper.IsCrossBorder(point);
            }

            // Each ground object needs a SpriteRenderer.
            SpriteRenderer renderer = displayObj.GetComponent<SpriteRenderer>();
            // The current alpha is kept so the colour change does not break the running fade.
            float tmpA = renderer.color.a;
            if (canMove)
            {
                renderer.color = new Color(0 / 255f, 255 / 255f, 0 / 255f, tmpA);
            }
            else
            {
                renderer.color = new Color(255 / 255f, 0 / 255f, 0 / 255f, tmpA);
            }

            if (!_tweenList.ContainsKey(index))
            {
                Sequence sequence = DOTween.Sequence();

                // Fades to 0.4 over 1.2 seconds and back, restarting for int.MaxValue loops.
                sequence.Append(renderer.DOFade(0.4f, 1.2f));
                sequence.Append(renderer.DOFade(1f, 1.2f));

                sequence.SetLoops(int.MaxValue, LoopType.Restart);

                sequence.Play();

                _tweenList[index] = sequence;
            }

            return canMove;
        }
    }
}
