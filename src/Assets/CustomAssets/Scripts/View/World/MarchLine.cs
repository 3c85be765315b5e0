/*
 * Draws a march path as a line raised 0.1 above the ground between the march's from and to points.
 * The texture depends on whether the local player is the passive side, the active side, or
 * neither, and it scrolls each frame once Show has run. Show also sizes and rotates the child box
 * collider along the path. A click on that collider opens the building menu flagged as a line
 * menu, placed under the pointer. Show has to run before any click, since it sets the map view and
 * march the handler uses.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.View.Ui.World;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class MarchLine : MonoBehaviour
    {
        /// <summary>
        /// Offsets scale with Time.time, so these are texture units per second.
        /// </summary>
        public float ScrollSpeedX;
        public float ScrollSpeedY;
        public BoxCollider MyBoxCollider;

        /// <summary>
        /// False until Show runs; Update scrolls the texture only while it is set.
        /// </summary>
        [HideInInspector]
        public bool Activated;

        private LineRenderer _renderer;
        private MeshFilter _meshFilter;

        private Vector2 _dir;
        private Vector2 _offset;

        const string TexPathPrefix = "Prefabs/World/Textures/";

        private PointerResponser _pointerResponser;
        private MarchInfo _marchInfo;
        private WorldMapView _worldMapView;

        void Awake()
        {
            Activated = false;
            _renderer = GetComponent<LineRenderer>();
            _meshFilter = GetComponent<MeshFilter>();
            _dir = _renderer.material.mainTextureScale;
            _pointerResponser = MyBoxCollider.GetComponent<PointerResponser>();
        }

        public void Show(MarchInfo marchInfo, WorldMapView worldMapView)        
        {
            _worldMapView = worldMapView;

            _marchInfo = marchInfo;

            var start = marchInfo.FromPoint();
            var end = marchInfo.ToPoint();

            _renderer.SetPositions(new Vector3[] { start + Vector3.up * 0.1f, end + Vector3.up * 0.1f });
            Texture2D mainTexture = null;
            // The passive check comes first, so a march whose passive side is the player gets the
            // enemy line even if the active side matches too.
            if (marchInfo.PassiveId == PlayerModel.PlayerData.Id)
            {
                mainTexture = Resources.Load<Texture2D>(TexPathPrefix + "asset_line_enemy");
            }
            else if (marchInfo.ActiveId == PlayerModel.PlayerData.Id)
            {
                mainTexture = Resources.Load<Texture2D>(TexPathPrefix + "asset_line_frd");
            }
            else
            {
                mainTexture = Resources.Load<Texture2D>(TexPathPrefix + "asset_line_other");
            }
            _renderer.material.SetTexture("_MainTex", mainTexture);
            // A random start offset keeps different lines from scrolling in step.
            _offset.x = UnityEngine.Random.Range(-5f, 5f);
            Activated = true;

            // For length 10, size is 7 and centre 5.5, so the collider spans 2 to 9 along its
            // local x, leaving 2 units clear at the start and 1 at the end.
            var length = Vector3.Distance(start, end);
            var size = length - 3.0f;
            var center = length * 0.5f + 1.5f - 1.0f;
            MyBoxCollider.size = new Vector3(size, MyBoxCollider.size.y, MyBoxCollider.size.z);
            MyBoxCollider.center = new Vector3(center, MyBoxCollider.center.y, MyBoxCollider.center.z);

            // Vector3.Angle is unsigned (0 to 180), so the sign is flipped when the direction
            // points to negative z; direction (0,0,-1) gives -90. GoBack reverses the direction.
            var isGoback = (marchInfo.MarchState == MarchState.GoBack);
            var marchDiff = isGoback ? start - end : end - start;
            var worldForwardDir = Vector3.right;
            var angle = Vector3.Angle(worldForwardDir, marchDiff);
            if (marchDiff.z < 0f)
            {
                angle = -angle;
            }
            MyBoxCollider.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            EDebug.Log("isGoback:" + isGoback + ";marchFrom:" + start.ToString() + ";marchTo:" + end.ToString() + ";marchDiff:" + marchDiff.ToString() + ";angle:" + angle);
        }

        void Start()
        {
        }

        void Update()
        {
            if (Activated)
            {
                // Computed from absolute time plus the random offset rather than added up each
                // frame.
                _renderer.material.mainTextureOffset = new Vector2(ScrollSpeedX * Time.time, ScrollSpeedY * Time.time) + _offset;
            }
        }

        private void OnEnable()
        {
            PointerResponser.PointerClickEvent += OnPointerClickEvent;
        }

        private void OnDisable()
        {
            PointerResponser.PointerClickEvent -= OnPointerClickEvent;
        }

        private void OnPointerClickEvent(PointerResponser arg1, UnityEngine.EventSystems.PointerEventData arg2)
        {
            // The static event fires for every responder, so only clicks on this line's collider
            // are handled.
            if (arg1 == _pointerResponser)
            {
                UiManager.CODWindowManager.Instance.CloseWindow(UiManager.UiViewEnum.BuildingMenu);
                _worldMapView.CancelFocusOnTarget();
                var buildingMenuModelView = new BuildingMenuModelView.BuildingMenuParam();
                buildingMenuModelView.delayTime = 0f;
                buildingMenuModelView.marchInfo = _marchInfo;
                buildingMenuModelView.isMarchLine = true;

                // Looks up the layer by name on each click and converts the pointer's screen
                // position into that layer's local space to place the menu.
                var go = GameObject.Find("SinglePVEUI");
                Vector3 localScreenPos = Utility.GetLocalPosFromScreenPos(Singleton<CanvasInfo>.Instance.GetComponent<RectTransform>(), go.GetComponent<RectTransform>(), arg2.position);
                buildingMenuModelView.menuPos = localScreenPos;
                UiManager.CODWindowManager.Instance.Open(UiManager.UiViewEnum.BuildingMenu, buildingMenuModelView, WindowLayer.SinglePVEUI, WindowAni.DefaultOpen);
            }
        }
    }
}
