/*
 * Troop training screen for one production building. It lists trainable army types as selectable
 * cards, fills the detail box and training queue for the open building, shows the chosen unit's 3D
 * model through a camera that renders into a RawImage, and totals the army counts. OnEnable
 * subscribes to card selection, queue, drag and army-data events, and OnDisable removes the same
 * handlers. Start wires the buttons, sets the title from the arms type, fills the data and then
 * creates the render texture. The selected id _selectid links the cards, the detail box, the model
 * and the info button.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.Ui.Home;
using Assets.CustomAssets.Scripts.View.UiManager;
using UFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.SoldierProduction
{
    public class SoldierProductionView : Window<SoldierProductionModelView>, IDragHandler, IPointerDownHandler
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Button InfoBtn;
        [SerializeField] protected Text TitleTxt;

        [SerializeField] protected SelectTrainSoldierCard TranCard;
        [SerializeField] protected ScrollRect Scroll;

        [SerializeField] protected SoldierProductionRect DetailBox;
        [SerializeField] protected SoldierProductionQueue TrainListBox;

        [SerializeField] [Space(50)] protected Transform ModelRoot;
        [SerializeField] protected RawImage ArmyDisplayImg;

        [SerializeField] protected Camera HeroModelCamera;
        [SerializeField] protected PointerResponser PointerResponser;
        [SerializeField] protected float RotateSpeed;

        [SerializeField] protected ResourceArmyLevelUi ArmyLevelNumUI;
        [SerializeField] protected ScrollRect LevelNumScroll;
        [SerializeField] protected Text TotalArmyNum;
        [SerializeField] protected Button LevelNumDetailBtn;
        [SerializeField] protected Button LevelNumDetailBgBtn;
        [SerializeField] protected GameObject LevelNumDetailObj;

        /// <summary>
        /// Maps each army id to its card instance; FillCardByType rebuilds it on every call.
        /// </summary>
        private readonly Dictionary<int, SelectTrainSoldierCard> _cardlist = new Dictionary<int, SelectTrainSoldierCard>();
        /// <summary>
        /// Per-army count rows, destroyed and rebuilt on every ArmyDataUpdate.
        /// </summary>
        private readonly List<ResourceArmyLevelUi> _LevelNumStateList = new List<ResourceArmyLevelUi>();
        /// <summary>
        /// Created by InitRenderTexture and freed by ReleaseRenderTexture, which OnDestroy also
        /// calls.
        /// </summary>
        private RenderTexture _troopDisplayRenderTexture;

        private Transform _model;
        /// <summary>
        /// Update turns this transform; CreateTroopModel sets it to the loaded model.
        /// </summary>
        private Transform _modelRotate;

        private bool _draging;
        /// <summary>
        /// 0 means nothing is chosen yet, and FillCardByType then falls back to the first trainable
        /// id.
        /// </summary>
        private int _selectid;
        /// <summary>
        /// Pointer x from the previous pointer event, used by OnDrag to compute incremental
        /// rotation.
        /// </summary>
        private float _downX;

        /// <summary>
        /// Left empty; the view updates through RefreshData and the event handlers instead.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
        }

        protected void OnEnable()
        {
            SelectTrainSoldierCard.SelectSoldierAct += SelectSoldierAct;

            EventHelper.ArmyQueueAddedAction += QueueUpdate;
            EventHelper.ArmyQueueFinishedAction += QueueUpdate;
            EventHelper.ArmyQueueCanceledAction += QueueUpdate;
            EventHelper.InitArmyQueueListAction += QueueUpdate;
            PointerResponser.BeginDragEvent += OnBeginDragEvent;
            PointerResponser.EndDragEvent += OnEndDragEvent;
            EventHelper.ArmyDataUpdateAction += ArmyDataUpdate;

            // Unity calls OnEnable before Start, and Start runs RefreshData again, so the first
            // showing with data present fills twice; later re-enables refresh only here.
            if (ModelView.CurrentOpenData != null)
            {
                RefreshData();
            }
        }

        protected void OnDisable()
        {
            SelectTrainSoldierCard.SelectSoldierAct -= SelectSoldierAct;
            PointerResponser.BeginDragEvent -= OnBeginDragEvent;
            PointerResponser.EndDragEvent -= OnEndDragEvent;
            EventHelper.ArmyQueueAddedAction -= QueueUpdate;
            EventHelper.ArmyQueueFinishedAction -= QueueUpdate;
            EventHelper.ArmyQueueCanceledAction -= QueueUpdate;
            EventHelper.InitArmyQueueListAction -= QueueUpdate;
            EventHelper.ArmyDataUpdateAction -= ArmyDataUpdate;
        }

        /// <summary>
        /// Rotation is applied per frame and is not scaled by time. While dragging it follows the
        /// horizontal mouse axis; otherwise it spins at a constant rate, e.g. RotateSpeed 5 turns
        /// the model by -1 degree each frame.
        /// </summary>
        protected void Update()
        {
            if (_draging)
            {
                var m = Input.GetAxis("Mouse X");
                _modelRotate.Rotate(Vector3.up, -m * RotateSpeed);
            }
            else
            {
                _modelRotate.Rotate(Vector3.up, -0.2f * RotateSpeed);
            }
        }

        private void OnEndDragEvent(PointerResponser arg1, PointerEventData arg2)
        {
            // Only drags reported by this view's own responder change the drag state.
            if (arg1 == PointerResponser)
            {
                _draging = false;
            }
        }

        private void OnBeginDragEvent(PointerResponser arg1, PointerEventData arg2)
        {
            if (arg1 == PointerResponser)
            {
                _draging = true;
            }
        }

        /// <summary>
        /// Adapts the queue-list event payload to the parameterless refresh.
        /// </summary>
        private void QueueUpdate(Dictionary<long, Com.Albetro.Cod.Protocol.ArmyQueue> obj)
        {
            QueueUpdate();
        }

        /// <summary>
        /// Adapts the single-queue event payload to the parameterless refresh.
        /// </summary>
        private void QueueUpdate(Com.Albetro.Cod.Protocol.ArmyQueue obj)
        {
            QueueUpdate();
        }

        private void QueueUpdate()
        {
            var all = PlayerModel.PlayerData.GetArmyQueueListFromBuildingUid(ModelView.CurrentOpenData.BBmv.Id);
            // The queue box is shown only when the open building has at least one queue entry.
            TrainListBox.gameObject.SetActive(all.Count > 0);
        }

        private void SelectSoldierAct(int obj)
        {
            SelectArmy(obj);
        }

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            InfoBtn.onClick.AddListener(OnInfoClick);
            LevelNumDetailBtn.onClick.AddListener(OnLevelNumDetailClick);
            LevelNumDetailBgBtn.onClick.AddListener(OnLevelNumDetailClick);

            // An arms type not listed here leaves the title text unchanged.
            switch (ModelView.CurrentOpenData.CurrentArmsType)
            {
                case ArmsType.Soldier:
                    TitleTxt.text = LangUtil.GetString("IDS_Name_Build_Barracks");
                    break;
                case ArmsType.Tank:
                    TitleTxt.text = LangUtil.GetString("IDS_Name_Build_TankFactory");
                    break;
                case ArmsType.Machine:
                    TitleTxt.text = LangUtil.GetString("IDS_Name_Build_MechaFactory");
                    break;
                case ArmsType.Plane:
                    TitleTxt.text = LangUtil.GetString("IDS_Name_Build_Airport");
                    break;
            }

            RefreshData();

            // The texture is sized from ArmyDisplayImg's rect, so it is created after the data is
            // filled.
            InitRenderTexture();
        }

        /// <summary>
        /// Cards go first because FillCardByType settles _selectid before the detail box and queue
        /// are filled.
        /// </summary>
        private void RefreshData()
        {
            FillCardByType();
            DetailBox.SetData(ModelView.CurrentOpenData.BBmv);
            TrainListBox.SetData(ModelView.CurrentOpenData.BBmv);
            QueueUpdate();
            ArmyDataUpdate();
        }

        /// <summary>
        /// Destroys the old cards and then clones the TranCard template under the scroll content
        /// once per trainable id. A nonzero _selectid is kept; otherwise the first trainable id is
        /// used. It then selects that id and loads its model.
        /// </summary>
        private void FillCardByType()
        {
            var trainlist = ArmyManager.GetCanTrainArmyListFromBuildingTypeId(ModelView.CurrentOpenData.BBmv.BuildingTypeId);

            //销毁原有的卡片
            foreach (var keyValuePair in _cardlist)
            {
                Destroy(keyValuePair.Value.gameObject);
            }

            _cardlist.Clear();

            foreach (var id in trainlist)
            {
                var card = TranCard.AddChildAsLastSibling(Scroll.content);
                card.SetData(id);
                _cardlist.Add(id, card);
            }

            if (trainlist.Count > 0 && _selectid == 0)
            {
                _selectid = trainlist[0];
            }

            SelectArmy(_selectid);

            // The model comes from the same arms entry that SelectArmy just posted in
            // CreateModelEvent.
            var army = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_selectid);
            CreateTroopModel(army.ModelName);
        }

        /// <summary>
        /// Destroys any previous model before loading. If the load fails, it returns with _model
        /// left null. Otherwise it places a copy under ModelRoot at unit scale and moves it and all
        /// of its children to the UI layer.
        /// </summary>
        private void CreateTroopModel(string modelName)
        {
            var path = FileUtil.GetFileFullPath(modelName);
            if (_model != null)
            {
                Destroy(_model.gameObject);
                _model = null;
            }

            var target = global::Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Transform>(path);
            if (target == null)
                return;

            _model = target.AddChildAsLastSibling(ModelRoot);

            _model.transform.localScale = Vector3.one;
            _model.transform.ChangeLayersRecursively("UI");

            _modelRotate = _model;
        }

        /// <summary>
        /// Clears the previous card's highlight first, because both ids may have cards. _selectid
        /// changes only when the new id has a card.
        /// </summary>
        private void SelectArmy(int id)
        {
            //上一个selectid的选中状态去掉
            if (_cardlist.ContainsKey(_selectid))
            {
                _cardlist[_selectid].SetSelect(false);
            }

            //设置当前id成选中状态
            if (_cardlist.ContainsKey(id))
            {
                _selectid = id;
                _cardlist[id].SetSelect(true);
            }

            // The detail box shows _selectid together with the model view's CanTrainNum.
            DetailBox.SetData(_selectid, ModelView.CanTrainNum);

            var gdsArmyInfo = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(id);
            //显示当前选择的兵种

            Utility.SafePostEvent(ViewEventHelper.CreateModelEvent, gdsArmyInfo.ModelName, ArmyDisplayImg);
        }


        private void OnBackClick()
        {
            // Closes without a closing animation.
            Close(WindowAni.CloseAniNone);
        }

        private void OnInfoClick()
        {
            // Opens the level info window for the currently selected army's game data.
            var gdsArmyInfo = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_selectid);
            CODWindowManager.Instance.Open(UiViewEnum.SoldierLevelInfoView, gdsArmyInfo);
        }

        /// <summary>
        /// Frees any earlier texture, then makes one sized from the image rect with fractions
        /// truncated and a 24-bit depth buffer, e.g. a 512.7 by 300.4 rect gives 512 by 300.
        /// SetNativeSize then matches the image to that texture.
        /// </summary>
        private void InitRenderTexture()
        {
            ReleaseRenderTexture();
            _troopDisplayRenderTexture = new RenderTexture((int)ArmyDisplayImg.rectTransform.rect.width, (int)ArmyDisplayImg.rectTransform.rect.height, 24);
            HeroModelCamera.targetTexture = _troopDisplayRenderTexture;
            ArmyDisplayImg.texture = _troopDisplayRenderTexture;
            ArmyDisplayImg.SetNativeSize();
            HeroModelCamera.enabled = true;
        }

        private void ReleaseRenderTexture()
        {
            if (_troopDisplayRenderTexture != null)
            {
                // Release frees the GPU memory and Destroy removes the object. Clearing the field
                // turns later calls into no-ops.
                _troopDisplayRenderTexture.Release();
                Destroy(_troopDisplayRenderTexture);
                _troopDisplayRenderTexture = null;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The camera is detached only while it still targets this texture, so a camera pointed
            // elsewhere is left alone.
            if (HeroModelCamera != null && HeroModelCamera.targetTexture == _troopDisplayRenderTexture)
            {
                HeroModelCamera.targetTexture = null;
            }

            ReleaseRenderTexture();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Records the starting x so the first OnDrag measures from the press point.
            _downX = Input.mousePosition.x;
        }

        /// <summary>
        /// Turns ModelRoot rather than the model itself, by a tenth of the x movement since the
        /// last event. For example, a pointer moving from 400 to 380 turns it by (400 - 380) * 0.1
        /// = 2 degrees.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            var delta = (_downX - Input.mousePosition.x) * 0.1f;

            ModelRoot.Rotate(ModelRoot.up, delta);

            // Resetting the reference makes each drag event apply only its own movement.
            _downX = Input.mousePosition.x;
        }

        /// <summary>
        /// Rebuilds one count row per trainable army that has troops either assigned to heroes or
        /// in the player's own army data.
        /// </summary>
        private void FillArmyNumState()
        {
            foreach (var armyLevelNumUi in _LevelNumStateList)
            {
                Destroy(armyLevelNumUi.gameObject);
            }
            _LevelNumStateList.Clear();

            var trainlist = ArmyManager.GetCanTrainArmyListFromBuildingTypeId(ModelView.CurrentOpenData.BBmv.BuildingTypeId);

            foreach (var armyId in trainlist)
            {
                var armyInfo = PlayerModel.PlayerData.GetArmyInfoByArmsId(armyId);
                var takeArmy = PlayerModel.PlayerData.GetArmyCountInHeroById(armyId);
                // For example, takeArmy 0 with armyInfo.Count 0 is skipped, while takeArmy 3 is
                // shown even when armyInfo is null.
                if (takeArmy <= 0 && (armyInfo == null || armyInfo.Count <= 0))
                    continue;

                var card = ArmyLevelNumUI.AddChildAsLastSibling(LevelNumScroll.content);
                card.SetData(armyId);
                _LevelNumStateList.Add(card);
            }
        }

        /// <summary>
        /// Public, and also an army-data event handler. Num_K formats the building's total army
        /// count, after which the rows are rebuilt.
        /// </summary>
        public void ArmyDataUpdate()
        {
            var totalNum = ArmyManager.GetTotalArmyCountByHostBuilding(PlayerModel.PlayerData,
                ModelView.CurrentOpenData.BBmv.BuildingTypeId);
            TotalArmyNum.text = CommonUtils.Num_K(totalNum);

            FillArmyNumState();
        }

        public void OnLevelNumDetailClick()
        {
            // Both the detail button and its background button call this to toggle the panel.
            LevelNumDetailObj.SetActive(!LevelNumDetailObj.activeSelf);
        }
    }
}
