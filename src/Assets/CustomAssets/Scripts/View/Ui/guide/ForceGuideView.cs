/*
 * Shows the current forced-guide step from ModelView.Data: an NPC or plain text box, plus a
 * dimming BlackHole with a clickable ClickHole and highlight shapes picked by ClickType. Update
 * moves the hole and highlights every frame onto the target: a registered UI rect for types 1 and
 * 3, or a world point projected to the canvas for type 2. After the layout is set, DoFunc runs the
 * step's semicolon-separated StartFunc commands, some of which arm SuperBtn with one-shot
 * handlers. The window closes itself when ForceGuideManager posts CloseGuide, or when ClickBtn is
 * tapped for click types 0 and 3.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Assets.CustomAssets.Scripts.View.Building;
using Assets.CustomAssets.Scripts.View.CameraView;
using Assets.CustomAssets.Scripts.View.Ui.WeaponSelectView;
using Assets.CustomAssets.Scripts.View.World;
using Com.Albetro.Cod.Protocol;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.guide
{
    public class ForceGuideView : Window<ForceGuideModelView>
    {
        /// <summary>
        /// Raised with the stored "SearchTarget" position when SuperBtn is tapped after a
        /// SetSearchTargetClick command.
        /// </summary>
        public static Action<Vector3> OnSearchTargetEvent;
        /// <summary>
        /// The dimming overlay; its opening is sized around the target, while ClickHole gets the
        /// target's exact size.
        /// </summary>
        [SerializeField]
        protected BlackHole BlackHole;
        [SerializeField]
        protected BlackHole ClickHole;
        [SerializeField]
        protected GameObject Box;
        [SerializeField]
        protected GameObject ContentBox;
        [SerializeField]
        protected GameObject NoNPCContentBox;
        [SerializeField]
        protected Image CharacterImg;
        [SerializeField]
        protected Text NameTxt;
        [SerializeField]
        protected Text ContentTxt;
        [SerializeField]
        protected Text NoNPCContentTxt;
        [SerializeField]
        protected Button ClickBtn;
        [SerializeField]
        protected Button SkipBtn;
        [SerializeField]
        protected Button SuperBtn;
        [SerializeField]
        protected RectTransform Circle;
        [SerializeField]
        protected RectTransform RectAni;
        [SerializeField]
        protected RectTransform Ani;
        [SerializeField]
        protected GuideAni[] Anis;
        [SerializeField]
        protected GuideCharacter[] Characters;
        /// <summary>
        /// Copied from Data.Id on every refresh.
        /// </summary>
        [SerializeField]
        protected int CurrentId;
        private void OnEnable()
        {
            // Any code that posts CloseGuide closes this window while it is enabled.
            ForceGuideManager.CloseGuide += CloseGuide;
        }
        private void OnDisable()
        {
            ForceGuideManager.CloseGuide -= CloseGuide;
        }
        private void CloseGuide()
        {
            Close();
        }
        private void Start()
        {
            ClickBtn.onClick.AddListener(OnBtnClick);
            SkipBtn.onClick.AddListener(OnSkipClick);
        }
        private void OnSkipClick()
        {
            // Ends the guide through the manager rather than stepping to the next step.
            Singleton<ForceGuideManager>.Instance.OverGuide(98);
        }
        /// <summary>
        /// Set by DoFunc and read and cleared by OnBuildingClick; _tmplock plays the same role for
        /// OnLockAreaClick.
        /// </summary>
        private BuildingBaseModelView _tmpbuilding;
        private void OnLockAreaClick()
        {
            // Removing the listener and hiding SuperBtn makes each armed SuperBtn handler fire
            // only once.
            _tmplock.SetSelect(true);
            _tmplock = null;
            SuperBtn.onClick.RemoveListener(OnLockAreaClick);
            SuperBtn.gameObject.SetActive(false);
        }
        private void OnBuildingClick()
        {
            // _tmpbuilding can be null if no building of the requested type exists; the tap then
            // only clears the overlay.
            if (_tmpbuilding != null)
            {
                _tmpbuilding.SetSelect(true);
            }
            _tmpbuilding = null;
            SuperBtn.onClick.RemoveListener(OnBuildingClick);
            SuperBtn.gameObject.SetActive(false);
        }
        private void OnSearchTargetClick()
        {
            var v3 = Singleton<ForceGuideManager>.Instance.GetModelV3("SearchTarget");
            // The position comes from the manager's registry under the fixed key "SearchTarget".
            OnSearchTargetEvent.SafePostEvent(v3);
            SuperBtn.onClick.RemoveListener(OnSearchTargetClick);
            SuperBtn.gameObject.SetActive(false);
        }
        private LockAreaModelView _tmplock;
        private void OnBtnClick()
        {
            // Only types 0 and 3 advance from ClickBtn; the other types keep ClickBtn hidden, so
            // the step has to be finished some other way.
            switch (ModelView.Data.ClickType)
            {
                case 0:
                case 3:
                    Close();
                    Singleton<ForceGuideManager>.Instance.DoNextGuide();
                    break;
            }
        }
        protected override void Refresh(object dataChangedInfos = null)
        {
            // Every data change redraws the whole step.
            ShowData();
        }

        private void ShowData()
        {
            CurrentId = ModelView.Data.Id;
            // A non-empty NPC name selects the portrait box; otherwise the text-only box is shown,
            // or neither box if there is no text either.
            if (!string.IsNullOrEmpty(ModelView.Data.NpcNameId))
            {
                NoNPCContentBox.SetActive(false);
                ContentBox.SetActive(true);
                NameTxt.text = LangUtil.GetString(ModelView.Data.NpcNameId);
                ContentTxt.text = LangUtil.GetString(ModelView.Data.StringId);
                // Takes the portrait of the first Characters entry whose NameString equals the NPC
                // name; with no match, the previous sprite stays.
                foreach (var character in Characters)
                {
                    if (character.NameString == ModelView.Data.NpcNameId)
                    {
                        CharacterImg.sprite = character.Spr;
                        CharacterImg.SetNativeSize();
                        break;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ModelView.Data.StringId))
                {
                    NoNPCContentBox.SetActive(false);
                    ContentBox.SetActive(false);
                }
                else
                {
                    NoNPCContentBox.SetActive(true);
                    ContentBox.SetActive(false);
                    NoNPCContentTxt.text = LangUtil.GetString(ModelView.Data.StringId);
                }
            }


            // ClickType picks the overlay parts: 0 and 5 use a full-screen ClickBtn, 1 a
            // click-through hole over a UI element, 2 a circle over a world target, 3 a rect
            // highlight with ClickBtn, and any other value hides them all.
            switch (ModelView.Data.ClickType)
            {
                case 0:
                case 5:
                    ClickBtn.gameObject.SetActive(true);
                    // A step with no text gets no dimming.
                    BlackHole.gameObject.SetActive(!string.IsNullOrEmpty(ModelView.Data.StringId));
                    ClickHole.gameObject.SetActive(false);
                    RectAni.gameObject.SetActive(false);
                    Circle.gameObject.SetActive(false);
                    Ani.gameObject.SetActive(false);
                    break;
                case 1:
                    ClickBtn.gameObject.SetActive(false);
                    BlackHole.gameObject.SetActive(true);
                    ClickHole.gameObject.SetActive(true);
                    // RectType 0 or 1 shows the rectangle highlight, and 2 or above the circle.
                    RectAni.gameObject.SetActive(ModelView.Data.RectType <= 1);
                    Circle.gameObject.SetActive(ModelView.Data.RectType >= 2);
                    Ani.gameObject.SetActive(true);
                    // Target names beginning with "Circle" also move the camera to its nearest
                    // height first.
                    if (ModelView.Data.ClickBtnName.StartsWith("Circle"))
                    {
                        CameraHeightChangeController.SetCameraNearest();
                    }
                    break;
                case 3:
                    ClickBtn.gameObject.SetActive(true);
                    BlackHole.gameObject.SetActive(true);
                    ClickHole.gameObject.SetActive(false);
                    RectAni.gameObject.SetActive(true);
                    Circle.gameObject.SetActive(false);
                    Ani.gameObject.SetActive(true);
                    break;
                case 2:
                    ClickBtn.gameObject.SetActive(false);
                    BlackHole.gameObject.SetActive(true);
                    ClickHole.gameObject.SetActive(true);
                    RectAni.gameObject.SetActive(false);
                    Circle.gameObject.SetActive(true);
                    Ani.gameObject.SetActive(true);
                    break;
                default:
                    ClickBtn.gameObject.SetActive(false);
                    BlackHole.gameObject.SetActive(false);
                    ClickHole.gameObject.SetActive(false);
                    RectAni.gameObject.SetActive(false);
                    Circle.gameObject.SetActive(false);
                    Ani.gameObject.SetActive(false);
                    break;
            }
            // Skip is offered only when SkipTime is 0.
            SkipBtn.gameObject.SetActive(ModelView.Data.SkipTime == 0);
            // StartFunc runs after the layout is set, so commands that show SuperBtn or an
            // animation add to the layout rather than being reset by it.
            DoFunc(ModelView.Data.StartFunc, ModelView.Data.StartFuncParam);
        }

        private void DoFunc(string funcname, string funcparam)
        {
            // Names and parameters are matched by position: the i-th name uses the i-th parameter.
            // For example, "CameraWatch;BuildingPos" with "10_20;3_4" focuses the camera on (10,
            // 0, 30) and sets the build coordinate to X 3, Z 4.
            var temparr = funcname.Split(';');
            var params_ = funcparam.Split(';');
            for (var i = 0; i < temparr.Length; i++)
            {
                // Names that match no case are ignored.
                switch (temparr[i])
                {
                    case "SetSearchTargetClick":
                        SuperBtn.onClick.AddListener(OnSearchTargetClick);
                        SuperBtn.gameObject.SetActive(true);
                        break;
                    case "SetBuildingClick":
                        var checkId = int.Parse(params_[i]);
                        // May be null if no building of that type exists; OnBuildingClick allows
                        // for that.
                        _tmpbuilding = CityModelView.GetMaxLevelBuildingBaseModelViewByTypeId(checkId);
                        SuperBtn.onClick.AddListener(OnBuildingClick);
                        SuperBtn.gameObject.SetActive(true);
                        CameraHeightChangeController.SetCameraNearest();
                        break;
                    case "SetLockAreaClick":
                        var checkLockAreaId = int.Parse(params_[i]);
                        _tmplock =
                            CityModelView.LockAreaModelViewDic[checkLockAreaId];
                        SuperBtn.onClick.AddListener(OnLockAreaClick);
                        SuperBtn.gameObject.SetActive(true);
                        CameraHeightChangeController.SetCameraNearest();
                        break;
                    case "CameraWatch":
                        // The parameter has the form "x_y"; z is computed as 50 - y, so "10_20"
                        // gives z 30.
                        var param2 = params_[i].Split('_');
                        var x = int.Parse(param2[0]);
                        var y = int.Parse(param2[1]);
                        CameraHeightChangeController.SetFocusObj(new Vector3(x, 0, 50 - y));
                        break;
                    case "BuildingPos":
                        var param3 = params_[i].Split('_');
                        var x1 = int.Parse(param3[0]);
                        var y1 = int.Parse(param3[1]);
                        // Sets the static fields CityView.GuideSetPos and CityView.GuideSetCoord
                        // to the parsed coordinate; this file does not read them back.
                        CityView.GuideSetPos = true;
                        CityView.GuideSetCoord = new TileCoordinate() { X = x1, Z = y1 };
                        break;
                    case "PlayerAnimation":
                        // Shows the first Anis entry whose name equals the parameter; an unknown
                        // name shows nothing.
                        for (var j = 0; j < Anis.Length; j++)
                        {
                            if (Anis[j].NameString == params_[i])
                            {
                                Anis[j].Ani.gameObject.SetActive(true);
                                break;
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Runs every frame so the hole follows targets that move, for example when the camera
        /// pans.
        /// </summary>
        private void Update()
        {
            switch (ModelView.Data.ClickType)
            {
                case 1:
                    {
                        // Types 1 and 3 look up the UI rect registered under ClickBtnName; a null
                        // result parks the overlay off-screen.
                        var temprect = Singleton<ForceGuideManager>.Instance.GetBtnRectTransform(ModelView.Data.ClickBtnName);
                        UpdateRectTransform(temprect);
                        break;
                    }
                case 3:
                    {
                        var temprect = Singleton<ForceGuideManager>.Instance.GetBtnRectTransform(ModelView.Data.ClickBtnName);
                        UpdateRectTransform(temprect);
                        break;
                    }
                case 2:
                    // "LockArea_<id>" aims at the centre of the lock area: position + (Width/2, 0,
                    // -Height/2), so an area at (10, 0, 20) with Width 4 and Height 6 gives (12,
                    // 0, 17).
                    if (ModelView.Data.ClickBtnName.StartsWith("LockArea"))
                    {
                        var id = int.Parse(ModelView.Data.ClickBtnName.Split('_')[1]);
                        var mvbuild = CityModelView.LockAreaModelViewDic[id];
                        UpdateTrans(mvbuild.transform.position + new Vector3(mvbuild.Width / 2f, 0, -mvbuild.Height / 2f));
                    }
                    else if (ModelView.Data.ClickBtnName.StartsWith("3DModel"))
                    {
                        // "3DModel_<id>" aims at the centre of the highest-level building of type
                        // id, computed the same way.
                        var id = int.Parse(ModelView.Data.ClickBtnName.Split('_')[1]);
                        var mvbuild = CityModelView.GetMaxLevelBuildingBaseModelViewByTypeId(id);
                        if (mvbuild == null)
                        {
                            // A zero vector makes UpdateTrans park the overlay off-screen.
                            UpdateTrans(Vector3.zero);
                        }
                        else
                        {
                            UpdateTrans(mvbuild.transform.position + new Vector3(mvbuild.Width / 2f, 0, -mvbuild.Height / 2f));
                        }
                    }
                    else
                    {
                        // Any other name is looked up first as a registered transform, then as a
                        // stored position.
                        var temptransform = Singleton<ForceGuideManager>.Instance.GetModelTransform(ModelView.Data.ClickBtnName);
                        if (temptransform == null)
                        {
                            var tempv3 = Singleton<ForceGuideManager>.Instance.GetModelV3(ModelView.Data.ClickBtnName);
                            UpdateTrans(tempv3);
                        }
                        else
                        {
                            UpdateTrans(temptransform.position);
                        }
                    }
                    break;
            }
        }

        private void UpdateRectTransform(RectTransform rec)
        {
            // With no target, the holes shrink to zero and every marker moves to -2000 so nothing
            // shows on screen.
            if (rec == null)
            {
                BlackHole.SetShowPosition(-2000, -2000, 0, 0);
                ClickHole.SetShowPosition(-2000, -2000, 0, 0);
                Ani.transform.localPosition = new Vector3(-2000, -2000, 0);
                RectAni.transform.localPosition = new Vector3(-2000, -2000, 0);
                Circle.transform.localPosition = new Vector3(-2000, -2000, 0);
                RectAni.sizeDelta = new Vector2(10, 10);
                Circle.sizeDelta = new Vector2(10, 10);
                return;
            }
            var temppoint = rec.GetCanvasPosition();
            // The dimming hole is 200 larger in each dimension than the target: a 100×40 button
            // gives a 300×240 BlackHole and a 100×40 ClickHole.
            BlackHole.SetShowPosition((int)temppoint.x, (int)temppoint.y, (int)rec.rect.width + 200, (int)rec.rect.height + 200);
            ClickHole.SetShowPosition((int)temppoint.x, (int)temppoint.y, (int)rec.rect.width, (int)rec.rect.height);
            Ani.transform.localPosition = new Vector3(temppoint.x, temppoint.y, 0);
            RectAni.transform.localPosition = new Vector3(temppoint.x, temppoint.y, 0);
            Circle.transform.localPosition = new Vector3(temppoint.x, temppoint.y, 0);
            RectAni.sizeDelta = new Vector2(rec.rect.width, rec.rect.height);
            Circle.sizeDelta = new Vector2(rec.rect.width, rec.rect.height);
        }
        private void UpdateTrans(Vector3 v3)
        {
            // Vector3.zero means no target and parks the markers at -100.
            if (v3 == Vector3.zero)
            {
                BlackHole.SetShowPosition(-100, -100, 0, 0);
                ClickHole.SetShowPosition(-100, -100, 0, 0);
                Ani.transform.localPosition = new Vector3(-100, -100, 0);
                Circle.transform.localPosition = new Vector3(-100, -100, 0);
            }
            else
            {
                // Uses the main camera, then the world-map camera; with neither, it returns at
                // once and leaves every marker and the circle size as they were.
                Camera tempCamera;
                if (Camera.main != null)
                {
                    tempCamera = Camera.main;
                }
                else if (WorldMapView.WorldCamera != null)
                {
                    tempCamera = WorldMapView.WorldCamera;

                }
                else
                {
                    return;
                }
                var temppoint = v3.GetCanvasPositionFromWorldPosition(tempCamera);
                // World targets use fixed sizes: a 300 dimming hole and a 75 clickable hole.
                BlackHole.SetShowPosition((int)temppoint.x, (int)temppoint.y, 300, 300);
                ClickHole.SetShowPosition((int)temppoint.x, (int)temppoint.y, 75, 75);
                Ani.transform.localPosition = new Vector3(temppoint.x, temppoint.y, 0);
                Circle.transform.localPosition = new Vector3(temppoint.x, temppoint.y, 0);
            }
            // The circle keeps a fixed 369 size for world targets, whatever the target's size on
            // screen.
            Circle.sizeDelta = new Vector2(369, 369);

        }
    }
}
