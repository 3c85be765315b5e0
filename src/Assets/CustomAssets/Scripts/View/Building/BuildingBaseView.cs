/*
 * Drives the scene object for one inner-city building from its BuildingBaseModelView. Refresh
 * rebuilds the model prefab, position, facing, selection glow, arrows and upgrade and work
 * animations, and it creates or removes camera-following widgets for the action circle, progress
 * list, name label and resource bar. Pointer events from the attached PointerResponser select the
 * building and drag it across the terrain, and ending a drag reports the new coordinates to
 * PlayerNetManager. A coroutine adds up resource output once per second. OnEnable and OnDisable
 * pair every subscription, and OnDisable also destroys the widgets this view created.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Assets.CustomAssets.Scripts.View.CameraView;
using Assets.CustomAssets.Scripts.View.Ui.InnerCity;
using CustomAssets.Scripts.Foundation.VersionBranch;
using CustomAssets.Scripts.View.Ui.InnerCity;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UFramework;
using UnityEngine;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Foundation.Res;
using UnityEngine.EventSystems;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using CustomAssets.Scripts.View.Ui.InnerCity;
using UFramework;

namespace Assets.CustomAssets.Scripts.View.Building
{
    /// <summary>
    /// Every field below belongs to one building instance. State shared across buildings is read
    /// only from static members of BuildingBaseModelView and CameraHeightChangeController.
    /// </summary>
    public class BuildingBaseView : ViewBase<BuildingBaseModelView>
    {
        #region UnityEditorAssignee

        /// <summary>
        /// Parent of two arrow children: child 0 shows while the building can be placed and child 1
        /// while it cannot, as set in RefreshArraw.
        /// </summary>
        [SerializeField]
        protected GameObject ArrawNewObj;
        /// <summary>
        /// Rotated on each refresh by the negative camera yaw so the name label stays turned toward
        /// the view.
        /// </summary>
        [SerializeField]
        protected Transform BuildingNameRoot;
        /// <summary>
        /// Follow target for the name label widget, so the label tracks this object instead of the
        /// building root.
        /// </summary>
        [SerializeField]
        protected GameObject BuildingNameRotateRoot;
        #endregion

        #region Fields

        /// <summary>
        /// Cached by the PointerResponser property on first access.
        /// </summary>
        private PointerResponser _pointerResponser;

        /// <summary>
        /// Instance of the current level's model prefab. It is replaced when its name no longer
        /// matches the configured model.
        /// </summary>
        private GameObject _buildingModel;

        /// <summary>
        /// Folder prefix for model prefabs; the model name from GdsBuildingLevel is appended to it.
        /// </summary>
        public const string BuildingModelPath = "Prefabs/Buildings/BuildingModel/";

        /// <summary>
        /// Used instead of BuildingModelPath when VersionBranch.IsFuture is set.
        /// </summary>
        public const string FutureBuildingModelPath = "FuturePrefab/Prefabs/Buildings/BuildingModel/";

        public const string UpgradeAnimationRootName = "UpgradeAnimation";

        /// <summary>
        /// Child path inside the model whose x scale sign mirrors the building for left or right
        /// facing.
        /// </summary>
        private const string BuildingDirectionRootName = "Building/Direction";

        /// <summary>
        /// Animator trigger names shared by the upgrade effect and the model's work animation.
        /// </summary>
        private const string BuildingUpgradeAnimationBegin = "begin";

        private const string BuildingUpgradeAnimationEnd = "over";

        /// <summary>
        /// Committed coordinates saved at drag start while the spot is placeable. They are written
        /// back into the moving coordinates when the building is deselected on an unplaceable spot.
        /// </summary>
        private int _originalX;

        private int _originalZ;

        private InnerCityCircle _innerCityCircle;

        private InnerCityWorkList _innerCityWorkList;

        private InnerCityName _innerCityName;

        private InnerCityResourceBar _innerCityResourceBar;

        /// <summary>
        /// _isEffect records that a glow tween has been started for the current selection.
        /// _isCanPlaceSelect and _isDontPlaceSelect record which color that tween uses, so the glow
        /// restarts only when placeability flips.
        /// </summary>
        private bool _isEffect;

        private bool _isCanPlaceSelect;

        private bool _isDontPlaceSelect;

        private Color _defaultColor = Color.black;

        /// <summary>
        /// Emission color property tweened for the selection glow. Green marks a placeable spot,
        /// red an unplaceable one, and black is the reset value.
        /// </summary>
        private string _shaderProperty = "_EmissionColor";

        private Color _canPlaceSelectColor = new Color(0, 1, 0);

        private Color _dontPlaceSelectColor = new Color(1, 0, 0);

        /// <summary>
        /// Handle of the resource loop, kept so the loop can be stopped before a restart and on
        /// disable.
        /// </summary>
        private Coroutine _resourceRecCoroutine;

        /// <summary>
        /// Floating resource text widgets spawned by this building, destroyed together in
        /// OnDisable.
        /// </summary>
        private List<GameObject> _tempInnerInnerCityResourceTextViewList = new List<GameObject>();

        private const string InnerCityResourceTextViewName = "InnerCityResourceTextView";

        /// <summary>
        /// Last IsUpgrading and Working values acted on, so animation triggers fire only when a
        /// value changes. Both start false.
        /// </summary>
        private bool _lastUpdradeState;

        private bool _lastWorkState;

        private GameObject _buildingUpgradeAnimation;

        #endregion

        /// <summary>
        /// Time.time when the drag began. Drags shorter than 0.2 seconds do not move the building.
        /// </summary>
        private float _beginDragTime;

        #region MonoBehaviours

        /// <summary>
        /// The model must be refreshed first, because RefreshDirection,
        /// RefreshBuildingUpgradeAnimation and RefreshBuildingTrainingAnimation all read
        /// _buildingModel.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            RefreshBuildingModel();
            RefreshCoord();
            RefreshPopView();
            RefreshProgressBar();
            RefreshArraw();
            RefreshDirection();
            RefreshBuildingNameView();
            RefreshSelectEffect();
            // For resource buildings this restarts the resource loop on every refresh.
            RefreshResouceBuilding();
            RefreshBuildingUpgradeAnimation();
            RefreshBuildingTrainingAnimation();
        }

        protected PointerResponser PointerResponser
        {
            get
            {
                if (_pointerResponser == null)
                {
                    _pointerResponser = GetComponent<PointerResponser>();
                }
                return _pointerResponser;
            }
        }

        /// <summary>
        /// Searched for by name anywhere below this transform on first use. The search result is
        /// dereferenced directly, so the child must exist.
        /// </summary>
        protected GameObject BuildingUpgradeAnimation
        {
            get
            {
                if (_buildingUpgradeAnimation == null)
                {
                    _buildingUpgradeAnimation = transform.FindChildDeep(UpgradeAnimationRootName).gameObject;
                }
                return _buildingUpgradeAnimation;
            }
        }

        /// <summary>
        /// Each subscription made here is removed in OnDisable, which also tears down the follow
        /// widgets this view created.
        /// </summary>
        protected void OnEnable()
        {
            PointerResponser.PointerClickEvent += OnPointClickEvent;
            PointerResponser.DragEvent += OnDragEvent;
            PointerResponser.EndDragEvent += OnDragEndEvent;
            PointerResponser.BeginDragEvent += OnBeginDragEvent;
            BuildingBaseModelView.SelectedChangeEvent += OnSelectedChangeEvent;
            // Camera height and rotation changes both run a full Refresh, so name label visibility
            // and orientation follow the camera.
            CameraHeightChangeController.CameraHeightChangeAction += OnSomethingChangeAction;
            CameraHeightChangeController.CameraRotateChangeAction += OnSomethingChangeAction;
            EventHelper.BuildingResourceRecNumAction += OnBuildingResourceRecNumAction;
            EventHelper.BuildingResourceRecFullAction += ResourceFull;
        }

        protected void OnDisable()
        {
            PointerResponser.PointerClickEvent -= OnPointClickEvent;
            PointerResponser.DragEvent -= OnDragEvent;
            PointerResponser.EndDragEvent -= OnDragEndEvent;
            PointerResponser.BeginDragEvent -= OnBeginDragEvent;
            BuildingBaseModelView.SelectedChangeEvent -= OnSelectedChangeEvent;
            RemoveBuildingPop();
            RemoveBuildingProgressBar();
            RemoveBuildingNameView();
            // The resource loop is stopped through Utility, the same helper that started it.
            if (_resourceRecCoroutine != null)
            {
                Utility.UtilityStopCoroutine(_resourceRecCoroutine);
            }
            RemoveBuildingResourceCollectBar();
            CameraHeightChangeController.CameraHeightChangeAction -= OnSomethingChangeAction;
            CameraHeightChangeController.CameraRotateChangeAction -= OnSomethingChangeAction;
            EventHelper.BuildingResourceRecNumAction -= OnBuildingResourceRecNumAction;
            ClearInnerCityResourceTextViewList();
            EventHelper.BuildingResourceRecFullAction -= ResourceFull;
        }

        /// <summary>
        /// The event is raised for any building. Only the one with the matching id selects itself,
        /// and the pickup sound plays because Select is now true.
        /// </summary>
        private void ResourceFull(long buildingId, ResourceType rt)
        {
            if (buildingId != ModelView.Id)
            {
                return;
            }
            ModelView.Select = true;
            PlayAudioEffect();
        }
        #endregion

        #region EventHandleFunc

        /// <summary>
        /// Clicks are ignored while any building is being initialised or waiting to be placed. A
        /// click reported by another responder deselects this building, and a click on this one
        /// toggles its selection.
        /// </summary>
        private void OnPointClickEvent(PointerResponser arg1, PointerEventData arg2)
        {
            if (BuildingBaseModelView.HasSomeBuildingInit || BuildingBaseModelView.HasSomeBuildingWaitToPlace)
            {
                return;
            }

            if (arg1 != PointerResponser)
            {
                ModelView.Select = false;
                return;
            }

            ModelView.Select = !ModelView.Select;
            PlayAudioEffect();
        }

        /// <summary>
        /// The sound plays only when the building has just become selected, not when it is
        /// deselected.
        /// </summary>
        private void PlayAudioEffect()
        {
            if (ModelView.Select)
            {
                SoundManager.PlayAudioEffect(AudioNameEnum.City_Default_PickUpBuilding.ToString());
            }
        }

        /// <summary>
        /// The start time is recorded for the 0.2 second threshold. Coordinates are saved only when
        /// the current spot is placeable, so an unplaceable spot never becomes the restore point.
        /// </summary>
        private void OnBeginDragEvent(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 != PointerResponser)
            {
                return;
            }
            _beginDragTime = Time.time;
            if (ModelView.CanPlace)
            {
                _originalX = ModelView.XCoord;
                _originalZ = ModelView.YCoord;
            }
        }

        private void OnDragEvent(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 != PointerResponser)
            {
                return;
            }
            // Only a selected, movable building moves, and only once 0.2 seconds have passed since
            // the drag began, so a short press does not shift it.
            if (!ModelView.Select || !ModelView.CanMove || Time.time - _beginDragTime < 0.2f)
            {
                return;
            }
            ModelView.IsDrag = true;
            SetCoordFromDrag();
        }

        private void OnDragEndEvent(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 != PointerResponser)
            {
                return;
            }

            // IsDrag is cleared first so RefreshPopView can show the circle again after the drop.
            ModelView.IsDrag = false;
            // The move is sent to the server only for an already placed building on a placeable
            // spot. Buildings still in initial placement keep their moving coordinates locally.
            if (!ModelView.Init && !ModelView.WaitToPlace && ModelView.CanPlace && ModelView.CanMove)
            {
                PlayerNetManager.NotifyBuildingMove(ModelView.Id, ModelView.XCoord, ModelView.YCoord, ModelView.BuildingDirection);
            }
            if (ModelView.Select)
            {
                SoundManager.PlayAudioEffect(AudioNameEnum.City_Default_PlacingBuilding.ToString());
            }
        }
        

        /// <summary>
        /// Fired for any building's selection change, and each view re-reads its own ModelView. A
        /// selected building turns off the responder's scene press handling. A deselected building
        /// on an unplaceable spot snaps back to the coordinates saved at drag start.
        /// </summary>
        private void OnSelectedChangeEvent(BuildingBaseModelView buildingBaseModelView)
        {
            if (PointerResponser == null)
            {
                return;
            }
            PointerResponser.EnablePressOnScene = !ModelView.Select;
            if (!ModelView.Select && !ModelView.CanPlace)
            {
                ModelView.SetMovingCoord(_originalX, _originalZ);
            }
        }

        #endregion

        #region RefreshFunc

        /// <summary>
        /// Creates the model on the first refresh and replaces it whenever the level data names a
        /// different prefab than the current instance.
        /// </summary>
        private void RefreshBuildingModel()
        {
            if (_buildingModel == null)
            {
                CreateBuildingModel();
            }

            if (!IsBuildingModelValid())
            {
                DeletedLastBuildingModel();
                CreateBuildingModel();
            }
        }

        private void DeletedLastBuildingModel()
        {
            if (_buildingModel != null)
            {
                Destroy(_buildingModel);
            }
        }

        private void CreateBuildingModel()
        {
            // Loads the prefab from the branch-specific folder plus the level's model name and
            // adds it as the last child of this transform.
            var model =
                    Utility.AddChildAsLastSibling<Transform>(Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Transform>((VersionBranch.IsFuture?FutureBuildingModelPath:BuildingModelPath) + ModelView.GdsBuildingLevel.Model), transform);
            _buildingModel = model.gameObject;
            // Lowers the model by 0.05 units. The Future upgrade animation returns it to this same
            // offset when an upgrade ends.
            _buildingModel.transform.localPosition = Vector3.up* -0.05f;
        }

        /// <summary>
        /// Buildings being placed for the first time or currently selected follow the moving
        /// coordinates used during drags. Others use the committed XCoord and YCoord, with grid Y
        /// mapped to local z.
        /// </summary>
        public void RefreshCoord()
        {
            if (ModelView.Init)
            {
                transform.localPosition = new Vector3(ModelView.MovingXCoord, 0, ModelView.MovingYCoord);
            }
            else if (ModelView.Select)
            {
                transform.localPosition = new Vector3(ModelView.MovingXCoord, 0, ModelView.MovingYCoord);
            }
            else
            {
                transform.localPosition = new Vector3(ModelView.XCoord, 0, ModelView.YCoord);
            }
        }

        /// <summary>
        /// The action circle always shows during initial placement or while waiting to be placed. A
        /// selected building shows it only when not dragging and on a placeable spot, so it
        /// disappears mid-drag and over blocked cells.
        /// </summary>
        private void RefreshPopView()
        {
            if (ModelView.Init || ModelView.WaitToPlace)
            {
                SetBuildingPop();
            }
            else if (ModelView.Select)
            {
                if (!ModelView.IsDrag && ModelView.CanPlace)
                {
                    SetBuildingPop();
                }
                else
                {
                    RemoveBuildingPop();
                }
            }
            else
            {
                RemoveBuildingPop();
            }
        }

        /// <summary>
        /// Picks the button id list from config by state, and the first match wins: Init,
        /// WaitToPlace, upgrading at level 0, upgrading while working, upgrading, working, then
        /// Common.
        /// </summary>
        private void SetBuildingPop()
        {
            Google.Protobuf.Collections.RepeatedField<int> index;
            if (ModelView.Init)
            {
                index = ModelView.GdsBuildingBasic.BeforeBuild;
            }
            else if (ModelView.WaitToPlace)
            {
                index = ModelView.GdsBuildingBasic.Place;
            }
            else if (ModelView.IsUpgrading && ModelView.Level == 0)
            {
                index = ModelView.GdsBuildingBasic.Build;
            }
            else if (ModelView.IsUpgrading && ModelView.Working)
            {
                index = ModelView.GdsBuildingBasic.UpgradeAndWork;
            }
            else if (ModelView.IsUpgrading)
            {
                index = ModelView.GdsBuildingBasic.Upgrade;
            }
            else if (ModelView.Working)
            {
                index = ModelView.GdsBuildingBasic.Work;
            }
            else
            {
                index = ModelView.GdsBuildingBasic.Common;
            }
            // At max level, button ids 401, 601 and 701 are removed. This edits a copy of the
            // repeated field, not the config data.
            if (!IsLessThanMaxLevel(ModelView.BuildingTypeId, ModelView.Level))
            {
                index = index.Clone();
                if (index.Contains(401))
                    index.Remove(401);

                if (index.Contains(601))
                    index.Remove(601);

                if (index.Contains(701))
                    index.Remove(701);
            }
            // The circle prefab name carries the button count, for example "InnerCircle_4" for
            // four ids. A change in count destroys the old circle and loads the matching prefab;
            // otherwise the existing circle only gets new data.
            if (_innerCityCircle != null)
            {
                if (_innerCityCircle.GetBtnCount() != index.Count)
                {
                    RemoveBuildingPop();
                    // The offset places the widget over the centre of the footprint, two units up.
                    // For example, Height 4 and Width 2 give (2, 2, -1).
                    _innerCityCircle = AddBuildingFollowUi<InnerCityCircle>("InnerCircle_" + index.Count, new Vector3(ModelView.Height / 2.0f, 2.0f, -ModelView.Width / 2.0f), gameObject);
                    _innerCityCircle.SendIndex = false;
                }
                _innerCityCircle.SetData(ModelView);
                _innerCityCircle.SetData(index);
            }
            else
            {
                _innerCityCircle = AddBuildingFollowUi<InnerCityCircle>("InnerCircle_" + index.Count, new Vector3(ModelView.Height / 2.0f, 2.0f, -ModelView.Width / 2.0f), gameObject);
                _innerCityCircle.SendIndex = false;
                _innerCityCircle.SetData(ModelView);
                _innerCityCircle.SetData(index);
            }
        }

        private void RemoveBuildingPop()
        {
            if (_innerCityCircle != null)
            {
                Destroy(_innerCityCircle.gameObject);
                _innerCityCircle = null;
            }
        }

        /// <summary>
        /// The progress list shows while the building is upgrading or working and is removed
        /// otherwise. An existing list is updated in place.
        /// </summary>
        private void RefreshProgressBar()
        {
            if (ModelView.IsUpgrading || ModelView.Working)
            {
                SetBuildingProgressBar();
            }
            else
            {
                RemoveBuildingProgressBar();
            }
        }

        private void SetBuildingProgressBar()
        {
            if (_innerCityWorkList != null)
            {
                _innerCityWorkList.SetData(ModelView);
            }
            else
            {
                _innerCityWorkList = AddBuildingFollowUi<InnerCityWorkList>("InnerCityWorkList", new Vector3(ModelView.Height / 2.0f, 2.0f, -ModelView.Width / 2.0f), gameObject);
                _innerCityWorkList.SetData(ModelView);
            }
        }

        private void RemoveBuildingProgressBar()
        {
            if (_innerCityWorkList != null)
            {
                Destroy(_innerCityWorkList.gameObject);
                _innerCityWorkList = null;
            }
        }

        /// <summary>
        /// Created at ground height over the centre of the footprint. Init runs only on creation
        /// with the output's resource type; later calls just refresh the data.
        /// </summary>
        private void AddBuildingResourceCollectBar()
        {
            if (_innerCityResourceBar != null)
            {
                _innerCityResourceBar.SetData(ModelView);
            }
            else
            {
                _innerCityResourceBar = AddBuildingFollowUi<InnerCityResourceBar>("InnerCityResourceBar", new Vector3(ModelView.Height / 2.0f, 0.0f, -ModelView.Width / 2.0f), gameObject);
                _innerCityResourceBar.Init(ModelView.BuildingResourceOutputMsg.ResourceType);
                _innerCityResourceBar.SetData(ModelView);
            }
        }

        private void RemoveBuildingResourceCollectBar()
        {
            if (_innerCityResourceBar != null)
            {
                Destroy(_innerCityResourceBar.gameObject);
                _innerCityResourceBar = null;
            }
        }

        /// <summary>
        /// Builds a follow request that ties the widget named uiViewName to target at the given
        /// offset using the main camera. It returns the requested component from the object that
        /// SceneUIManager creates.
        /// </summary>
        public T AddBuildingFollowUi<T>(string uiViewName, Vector3 offset, GameObject target)
        {
            FollowParam followParam = new FollowParam();
            followParam.FollowCamera = Camera.main;
            followParam.Target = target;
            followParam.uiViewName = uiViewName;
            followParam.Offset = offset;
            return SceneUIManager.Instance.AddFollowUI(followParam).GetComponent<T>();
        }

        /// <summary>
        /// Arrows show only for a selected, movable building, and the active child reflects
        /// CanPlace.
        /// </summary>
        private void RefreshArraw()
        {
            if (ModelView.Select && ModelView.CanMove)
            {
                ArrawNewObj.SetActive(true);
                if (ModelView.CanPlace)
                {
                    ArrawNewObj.transform.GetChild(0).gameObject.SetActive(true);
                    ArrawNewObj.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    ArrawNewObj.transform.GetChild(0).gameObject.SetActive(false);
                    ArrawNewObj.transform.GetChild(1).gameObject.SetActive(true);
                }
            }
            else
            {
                ArrawNewObj.SetActive(false);
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// Relies on the instance name being the configured model name plus the "(Clone)" suffix. A
        /// mismatch means the level now uses a different prefab.
        /// </summary>
        private bool IsBuildingModelValid()
        {
            return _buildingModel.name == ModelView.GdsBuildingLevel.Model + "(Clone)";
        }

        private void SetCoordFromDrag()
        {
            // Casts a ray from the mouse into the "terrain" layer up to 1000 units away. With no
            // hit, the building stays where it is.
            LayerMask layerMask = 1 << (LayerMask.NameToLayer("terrain"));
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (!Physics.Raycast(ray, out RaycastHit hit, 1000f, layerMask.value))
            {
                return;
            }
            // The visual follows the exact hit point, while the grid coordinate is the hit point
            // shifted by half the footprint and rounded.
            transform.position = hit.point;
            Vector3 temp = (hit.point + new Vector3(-ModelView.Width * .5f, 0, ModelView.Height * .5f));
            // Example: a hit at (10.3, 0, 20.2) with Width 2 and Height 4 gives temp (9.3, 0,
            // 22.2), so X is 9 and Y is 50 - 22 = 28.
            ModelView.SetMovingCoord((int)Mathf.RoundToInt(temp.x), (50 - (int)Mathf.RoundToInt(temp.z)));
        }

        #endregion


        /// <summary>
        /// For Left facing, the x scale is forced negative to mirror the model; for Right, all
        /// scale components are forced positive. Magnitudes are kept, and any other direction
        /// leaves the scale unchanged.
        /// </summary>
        private void RefreshDirection()
        {
            if (_buildingModel == null)
            {
                return;
            }
            var size = _buildingModel.transform.Find(BuildingDirectionRootName).localScale;
            if (ModelView.BuildingDirection == BuildingDirection.Right)
            {
                _buildingModel.transform.Find(BuildingDirectionRootName).localScale = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
            }
            else if (ModelView.BuildingDirection == BuildingDirection.Left)
            {
                _buildingModel.transform.Find(BuildingDirectionRootName).localScale = new Vector3(-Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
            }
        }

        private void RefreshBuildingNameView()
        {
            BuildingNameRoot.transform.localEulerAngles =
                      new Vector3(0, -CameraHeightChangeController.CurCameraEulerAngles.y, 0);
            // In the Future branch an upgrading building always shows its label, whatever the
            // camera.
            if (VersionBranch.IsFuture && ModelView.IsUpgrading)
            {
                SetBuildingNameView();
                return;
            }
            // From a high camera only the selected building shows its label. From a low camera, if
            // any building is selected only that one shows a label; with none selected, every
            // non-decoration building shows one.
            if (CameraHeightChangeController.IsHigherThanCamera)
            {
                if (ModelView.Select)
                {
                    SetBuildingNameView();
                }
                else
                {
                    DisableBuildingNameView();
                }
            }
            else
            {
                if (BuildingBaseModelView.SelectedBuildingBaseModelView != null)
                {
                    if (BuildingBaseModelView.SelectedBuildingBaseModelView != ModelView)
                    {
                        DisableBuildingNameView();
                    }
                    else
                    {
                        SetBuildingNameView();
                    }
                }
                else
                {
                    if (ModelView.IsDecoration)
                    {
                        DisableBuildingNameView();
                    }
                    else
                    {
                        SetBuildingNameView();
                    }
                }
            }
        }

        /// <summary>
        /// A hidden label is reused by reactivating it. A new label follows BuildingNameRotateRoot
        /// with no offset.
        /// </summary>
        private void SetBuildingNameView()
        {
            if (_innerCityName != null)
            {
                _innerCityName.gameObject.SetActive(true);
                _innerCityName.SetData(ModelView.Level, ModelView.BuildingName, ModelView.CanUpdate);
            }
            else
            {
                _innerCityName = AddBuildingFollowUi<InnerCityName>("InnerCircle_Name", Vector3.zero, BuildingNameRotateRoot);
                _innerCityName.SetData(ModelView.Level, ModelView.BuildingName, ModelView.CanUpdate);
            }
        }

        /// <summary>
        /// Hides the label rather than destroying it, so showing it again does not reload the
        /// widget. It is destroyed only in RemoveBuildingNameView on disable.
        /// </summary>
        private void DisableBuildingNameView()
        {
            if (_innerCityName != null)
            {
                _innerCityName.gameObject.SetActive(false);
            }
        }

        private void RemoveBuildingNameView()
        {
            if (_innerCityName != null)
            {
                Destroy(_innerCityName.gameObject);
                _innerCityName = null;
            }
        }

        /// <summary>
        /// Starts the glow once per selection and switches its color only when CanPlace flips,
        /// resetting the old tween first. Deselecting clears all three flags and restores the
        /// default emission.
        /// </summary>
        private void RefreshSelectEffect()
        {
            if (ModelView.Select)
            {
                if (!_isEffect)
                {
                    _isEffect = true;
                    if (ModelView.CanPlace)
                    {
                        SetBreathLightEffect(_shaderProperty, _canPlaceSelectColor);
                        _isCanPlaceSelect = true;
                    }
                    else
                    {
                        SetBreathLightEffect(_shaderProperty, _dontPlaceSelectColor);
                        _isDontPlaceSelect = true;
                    }
                }
                else
                {
                    if (ModelView.CanPlace)
                    {
                        if (_isDontPlaceSelect)
                        {
                            ResetBreathLightEffect(_shaderProperty, _defaultColor);
                            SetBreathLightEffect(_shaderProperty, _canPlaceSelectColor);
                            _isDontPlaceSelect = false;
                            _isCanPlaceSelect = true;
                        }
                    }
                    else
                    {
                        if (_isCanPlaceSelect)
                        {
                            ResetBreathLightEffect(_shaderProperty, _defaultColor);
                            SetBreathLightEffect(_shaderProperty, _dontPlaceSelectColor);
                            _isDontPlaceSelect = true;
                            _isCanPlaceSelect = false;
                        }
                    }
                }

            }
            else
            {
                _isEffect = false;
                _isDontPlaceSelect = false;
                _isCanPlaceSelect = false;
                ResetBreathLightEffect(_shaderProperty, _defaultColor);
            }

        }

        /// <summary>
        /// Tweens the emission property of the first renderer under the "BuildingShader" child to
        /// the target color over one second. The tween loops forever back and forth (-1 loops,
        /// Yoyo).
        /// </summary>
        private void SetBreathLightEffect(string shaderProperty, Color targetColor)
        {
            transform.FindChildDeep("BuildingShader").GetComponentInChildren<Renderer>().material
                     .DOColor(targetColor, shaderProperty, 1).SetLoops(-1, LoopType.Yoyo);
        }
        /// <summary>
        /// Pauses the tweens running on that material and writes the target color directly, so the
        /// glow stops at the reset color.
        /// </summary>
        private void ResetBreathLightEffect(string shaderProperty, Color targetColor)
        {
            transform.FindChildDeep("BuildingShader").GetComponentInChildren<Renderer>().material.DOPause();
            transform.FindChildDeep("BuildingShader").GetComponentInChildren<Renderer>().material.SetColor(shaderProperty, targetColor);
        }

        /// <summary>
        /// 资源采集建筑相关
        /// </summary>
        private void RefreshResouceBuilding()
        {
            // Any running loop is stopped before a new one starts, so each refresh leaves exactly
            // one resource loop for this building.
            if (ModelView.IsResourceBuilding)
            {
                if (_resourceRecCoroutine != null)
                {
                    Utility.UtilityStopCoroutine(_resourceRecCoroutine);
                }
                _resourceRecCoroutine = Utility.UtilityStartCoroutine(TimeEvent());
            }
        }

        /// <summary>
        /// Runs once per second until stopped. Each pass adds output based on server time, then
        /// decides whether the collect bar is shown.
        /// </summary>
        private IEnumerator TimeEvent()
        {
            while (true)
            {
                if (ModelView.BuildingResourceOutputMsg.ResourceValue < ModelView.BuildingResourceOutputMsg.ResourceValueMax)
                {
                    // Elapsed milliseconds become whole seconds, then output units at ValuePerHour
                    // per 3600 seconds, with integer division dropping remainders. For example,
                    // 60000 ms at 100 per hour gives 60 * 100 / 3600 = 1.
                    int value = ((int)(Utility.GetServerTime() - ModelView.BuildingResourceOutputMsg.ResourceUpdateTime)) / 1000 * ModelView.BuildingResourceOutputMsg.ValuePerHour / 3600;
                    if (value > 0)
                    {
                        ModelView.BuildingResourceOutputMsg.ResourceValue += value;
                        ModelView.BuildingResourceOutputMsg.ResourceValue = Math.Min(ModelView.BuildingResourceOutputMsg.ResourceValue, ModelView.BuildingResourceOutputMsg.ResourceValueMax);
                        // The update time advances only by the time those whole units took, so
                        // leftover time carries over. One unit at 100 per hour moves it 36000 ms
                        // and leaves 24000 ms for the next pass. The value is capped at
                        // ResourceValueMax.
                        ModelView.BuildingResourceOutputMsg.ResourceUpdateTime += (long)value * 3600000 / ModelView.BuildingResourceOutputMsg.ValuePerHour;
                    }
                }

                if (ModelView.CanCollectResource)
                {
                    AddBuildingResourceCollectBar();
                }
                else
                {
                    RemoveBuildingResourceCollectBar();
                    // The building becomes collectable once the stored value reaches five minutes
                    // of output; at 600 per hour that is 600 * 5 / 60 = 50. The bar appears on the
                    // next pass.
                    if (ModelView.BuildingResourceOutputMsg.ResourceValue >= ModelView.BuildingResourceOutputMsg.ValuePerHour * 5 / 60)
                    {
                        ModelView.CanCollectResource = true;
                    }
                }
                yield return new WaitForSeconds(1f);
            }
        }

        private void OnSomethingChangeAction()
        {
            Refresh();
        }

        /// <summary>
        /// A building type missing from config counts as max level, so SetBuildingPop then drops
        /// ids 401, 601 and 701.
        /// </summary>
        private bool IsLessThanMaxLevel(int typeId, int level)
        {
            BuildingBasic basic = GdsManager.Instance.GetGds<GdsBuildingBasic>().GetItemById(typeId);
            if (basic == null)
            {
                return false;
            }

            return level < basic.MaxLevel;
        }

        /// <summary>
        /// Only the matching building shows a floating text counting from 0 to resValue.
        /// </summary>
        private void OnBuildingResourceRecNumAction(long buildingUid, int resValue)
        {
            if (buildingUid != ModelView.Id)
            {
                return;
            }

            SetInnerCityResourceTextView(0, resValue, InnerCityResourceTextViewName);

        }

        private void SetInnerCityResourceTextView(long lastValue, long currentValue, string uiName)
        {
            // The prefab is loaded first to confirm it exists; if it does not, no widget is
            // requested.
            string fullPath = FileUtil.GetFileFullPath(uiName);
            var loadGo = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<GameObject>(fullPath);
            if (loadGo != null)
            {
                var all = AddBuildingFollowUi<InnerCityResourceTextModelView>(uiName, new Vector3(ModelView.Height / 2.0f, 2.0f, -ModelView.Width / 2.0f), gameObject);
                all.SetData(lastValue, currentValue, true);
                // Tracked so OnDisable can destroy any texts still alive.
                _tempInnerInnerCityResourceTextViewList.Add(all.gameObject);
            }
        }

        private void ClearInnerCityResourceTextViewList()
        {
            // Entries already destroyed elsewhere compare equal to null under Unity's object
            // equality and are skipped.
            foreach (var go in _tempInnerInnerCityResourceTextViewList)
            {
                if (go != null)
                {
                    Destroy(go);
                }
            }
            _tempInnerInnerCityResourceTextViewList.Clear();
        }

        /// <summary>
        /// Acts only when IsUpgrading has changed since the last refresh. Because the stored state
        /// starts false, a building that is already upgrading on its first refresh plays the begin
        /// trigger.
        /// </summary>
        private void RefreshBuildingUpgradeAnimation()
        {
            if (ModelView.IsUpgrading != _lastUpdradeState)
            {
                if (ModelView.IsUpgrading)
                {
                    if (VersionBranch.IsFuture)
                    {
                        // In the Future branch every child effect is activated and triggered, and
                        // the model sinks two units over three seconds.
                        for (int i = 0; i < BuildingUpgradeAnimation.transform.childCount; i++)
                        {
                            BuildingUpgradeAnimation.transform.GetChild(i).gameObject.SetActive(true);    
                            BuildingUpgradeAnimation.transform.GetChild(i).GetComponent<Animator>().SetTrigger(BuildingUpgradeAnimationBegin);
                        }
                        _buildingModel.transform.DOLocalMove(Vector3.down*2, 3);
                    }
                    else
                    {
                        BuildingUpgradeAnimation.SetActive(true);
                        BuildingUpgradeAnimation.GetComponent<Animator>().SetTrigger(BuildingUpgradeAnimationBegin);
                    }
                }
                else
                {
                    if (VersionBranch.IsFuture)
                    {
                        for (int i = 0; i < BuildingUpgradeAnimation.transform.childCount; i++)
                        {
                            BuildingUpgradeAnimation.transform.GetChild(i).GetComponent<Animator>().SetTrigger(BuildingUpgradeAnimationEnd);
                        }
                        // The sinking tween is killed before the model rises back to its resting
                        // offset of -0.05 over one second, so the two moves do not overlap.
                        _buildingModel.transform.DOKill();
                        _buildingModel.transform.DOLocalMove(Vector3.up * -0.05f, 1);
                    }
                    else
                    {
                        BuildingUpgradeAnimation.GetComponent<Animator>().SetTrigger(BuildingUpgradeAnimationEnd);
                    }
                }
                _lastUpdradeState = ModelView.IsUpgrading;
            }
        }

        /// <summary>
        /// The Future branch skips this method. The work state is recorded only when an animator
        /// exists, so a model without one is checked again on every refresh.
        /// </summary>
        private void RefreshBuildingTrainingAnimation()
        {
            if (VersionBranch.IsFuture)
            {
                return;
            }
            if (_buildingModel == null)
            {
                UnityEngine.Debug.Log("No buildingModel!");
                return;
            }
            if (ModelView.Working != _lastWorkState)
            {
                // The first Animator found under the model receives the same begin and over
                // triggers as the upgrade effect.
                var animator = _buildingModel.GetComponentInChildren<Animator>();
                if (animator != null)
                {
                    if (ModelView.Working)
                    {
                        animator.SetTrigger(BuildingUpgradeAnimationBegin);
                    }
                    else
                    {
                        animator.SetTrigger(BuildingUpgradeAnimationEnd);
                    }
                    _lastWorkState = ModelView.Working;
                }
            }
        }
    }
}
