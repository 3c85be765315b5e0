/*
 * Draws the part of the world map around the world camera and keeps it in step with shared map
 * data. Ground, decoration and barrier tiles come from the tile map data; user, resource and
 * monster points come from the ViewportData singleton; march lines and armies come from the
 * player's march info. Each camera move made here (teleport, focus, per-frame follow, or the
 * static GotoTile and QuickGotoTile actions) ends in OnMoveViewport. That method asks the model
 * view for area data around the new center, records the center in PlayerDatas and rebuilds the
 * visible buildings. Spawned objects are pooled and indexed by tile coordinate or march id, so a
 * refresh despawns what left the view or changed and spawns only what is missing. Clicks go
 * through SelectTile, which picks a menu from the point's type, and handlers attached in OnEnable
 * are detached in OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.ObjectPool;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.NetHelper;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using PlayerDatas = Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.Model.March;
using Assets.CustomAssets.Scripts.View.Ui.guide;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf.Collections;
using PathologicalGames;
using UnityEngine;
using CustomAssets.Scripts.View.World;

namespace Assets.CustomAssets.Scripts.View.World
{
    /// <summary>
    /// Holds the scene objects it spawned in dictionaries keyed by tile or march id; these caches
    /// decide what gets despawned, so objects spawned outside them are never cleaned up by this
    /// class.
    /// </summary>
    public class WorldMapView : ViewBase<WorldMapModelView>
    {
        /// <summary>
        /// Margins passed with WorldCamera to WorldMapHelper.GetLeftBottomAndRightToPair, which
        /// returns the bottom-left and top-right tiles of the rectangle that both buildings and
        /// ground tiles are kept for.
        /// </summary>
        [SerializeField] protected int ViewPortDeltaLeft;
        [SerializeField] protected int ViewPortDeltaRight;
        [SerializeField] protected int ViewPortDeltaTop;
        [SerializeField] protected int ViewPortDeltaBottom;

        /// <summary>
        /// Searched by Name against the prefab name the tile map data gives for a coordinate and
        /// layer; if several entries share a name, the last one wins.
        /// </summary>
        [SerializeField] protected List<TilePrefabInfo> TilePrefabList;

        /// <summary>
        /// These three are registered in Awake under their own names, and the same names are the
        /// layer keys handed to WorldMapTileMapData.GetPrefabName.
        /// </summary>
        [SerializeField] protected Transform GroundLayer;
        [SerializeField] protected Transform DecorationLayer;
        [SerializeField] protected Transform BarrierLayer;
        [SerializeField] protected Transform ResLayer;
        /// <summary>
        /// Inspector jump: when Go is ticked, Update calls OnMoveTo with (GotoX, GotoY) once and
        /// clears Go.
        /// </summary>
        [SerializeField] protected int GotoX;
        [SerializeField] protected int GotoY;
        [SerializeField] protected bool Go;

        /// <summary>
        /// Pool for buildings, march lines and march armies; OnEnable also makes it
        /// SpawnPoolReference.Current.
        /// </summary>
        [SerializeField] protected SpawnPool _objectPool;
        /// <summary>
        /// Separate pool used only for the per-layer ground tiles.
        /// </summary>
        [SerializeField] protected Pool _groundTilePool;

        /// <summary>
        /// A single shared effect object that AddCastleEffect moves onto the local player's own
        /// castle.
        /// </summary>
        [SerializeField] protected GameObject MyCityCastleEffect;

        /// <summary>
        /// Maps a layer name to the parent transform that new tiles of that layer are placed under.
        /// </summary>
        [SerializeField]
        private Dictionary<string, Transform> _tileLayers = new Dictionary<string, Transform>();

        /// <summary>
        /// Static so other classes can raise them without a reference to this view; since they then
        /// hold references to this instance, every handler added in OnEnable must be removed in
        /// OnDisable.
        /// </summary>
        public static Action<Vector3, TilePoint> QuickGotoTile;
        public static Action<TilePoint> GotoTile;
        public static Action<TilePoint> OnWorldPointMove;
        public static Action<string> ClickType;
        public static Action<MarchInfo> ClickMarchArmy;
        /// <summary>
        /// Scratch list for OnViewportDataChanged, cleared at the start of each call so keys from
        /// an earlier call are not removed again.
        /// </summary>
        private readonly List<TilePoint> _toRemoveList = new List<TilePoint>();

        /// <summary>
        /// Set in Awake from the child named "WorldCamera"; it is also what the viewport rectangle
        /// and menu screen positions are computed from.
        /// </summary>
        public static Camera WorldCamera;
        private Transform _buildingLayerRoot;
        private CameraBehavior _cameraBehavior;
        private ViewportArea _vpArea;
        /// <summary>
        /// Tile coordinate to the building object spawned for it; RemoveBuildingCache and
        /// OnViewportDataChanged despawn only objects listed here.
        /// </summary>
        private Dictionary<TilePoint, GameObject> _generatedBuildingCache;
        /// <summary>
        /// March id to the spawned army; the army's MarchLine holds the matching line object, so
        /// both are despawned together.
        /// </summary>
        private Dictionary<long, MarchArmy> _generatedMarchCache;

        public GameObject HeadquaterPrefab;
        public GameObject NpcTilePrefab;
        public GameObject ResourceTilePrefab;
        public GameObject UserFunBuildPrefab;
        public GameObject MonsterTilePrefab;
        public GameObject MarchLinePrefab;
        public GameObject MarchArmyPrefab;
        public Transform SelectedTileFx;
        public Transform SelectedCityFx;

        /// <summary>
        /// Per layer name, the tile transforms currently spawned, keyed by coordinate; the layer
        /// names match those in _tileLayers.
        /// </summary>
        private Dictionary<string, Dictionary<TilePoint, Transform>> _viewPortTileLayers = new Dictionary<string, Dictionary<TilePoint, Transform>>();

        /// <summary>
        /// Found once, on the first OnEnable, under the CanvasInfo singleton's "HomeFollow" child.
        /// </summary>
        private HomeFollow _hf;
        private Vector3 VfxDefaultPos = new Vector3(0, 500, 0);
        /// <summary>
        /// Set at the end of Start; OnEnable reads it to tell the first activation, which Unity
        /// runs before Start, from later re-enables.
        /// </summary>
        private bool IsInitWorld;

        public WorldMapView()
        {
        }

        /// <summary>
        /// Any data change reported to this view only resyncs the march armies.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            OnShowMarch();
        }

        protected override void Awake()
        {
            base.Awake();

            // The caches are built here, before OnEnable and Start use them.
            _generatedBuildingCache = new Dictionary<TilePoint, GameObject>();
            _generatedMarchCache = new Dictionary<long, MarchArmy>();

            // Requires a child named "WorldCamera" with a Camera and a CameraBehavior, and a
            // ViewportArea on this same object.
            WorldCamera = transform.Find("WorldCamera").GetComponent<Camera>();
            _cameraBehavior = WorldCamera.GetComponent<CameraBehavior>();
            _buildingLayerRoot = transform.Find("BuildingLayer");
            _vpArea = GetComponent<ViewportArea>();


            // _tileLayers has to be filled before the loop below, which creates one empty tile
            // dictionary per layer key.
            _tileLayers.Add("GroundLayer", GroundLayer);
            _tileLayers.Add("DecorationLayer", DecorationLayer);
            _tileLayers.Add("BarrierLayer", BarrierLayer);
            foreach (var tileLayer in _tileLayers.Keys)
            {
                _viewPortTileLayers.Add(tileLayer, new Dictionary<TilePoint, Transform>());
            }
        }

        public void Start()
        {
            // A pending MoveToPoint in WorldMapData overrides the player's own coordinate; the
            // flag is cleared so the override is applied only once.
            TilePoint curTp = PlayerModel.PlayerData.Coord;
            if (NoObjSingleton<WorldMapData>.Instance.IsMoveToPoint)
            {
                curTp = NoObjSingleton<WorldMapData>.Instance.MoveToPoint;
                NoObjSingleton<WorldMapData>.Instance.IsMoveToPoint = false;
            }
            Vector3 homeWorldPos = WorldMapHelper.GetPositionByCoord(curTp);
            // The camera is moved first, and the home-follow widget is then pointed at the same
            // coordinate.
            MoveToWorldPointAndFocus(curTp);
            if (_hf != null)
            {
                _hf.TargetPos = homeWorldPos;
                _hf.TargetTile = curTp;
            }
            IsInitWorld = true;
        }

        /// <summary>
        /// Raised through ModelView.RefreshHomeFollow; only retargets the home-follow widget and
        /// does not move the camera.
        /// </summary>
        public void RefreshHomeFollowAction(TilePoint coord)
        {
            TilePoint curTp = coord;
            Vector3 homeWorldPos = WorldMapHelper.GetPositionByCoord(curTp);
            if (_hf != null)
            {
                _hf.TargetPos = homeWorldPos;
                _hf.TargetTile = curTp;
            }
        }

        /// <summary>
        /// Used as the home-follow button action and for QuickGotoTile: teleports to vec but
        /// reloads the viewport around coord without focusing and then marks coord selected.
        /// Nothing checks that vec and coord describe the same tile.
        /// </summary>
        private void MoveToPos(Vector3 vec,TilePoint coord)
        {
			UiManager.CODWindowManager.Instance.CloseAllPopup();
            _cameraBehavior.TeleportOn(vec);
            OnMoveViewport(coord, false);

            SetTileSelected(coord);
        }

        /// <summary>
        /// Derives the tile from the position and reloads the viewport without closing popups or
        /// moving the selection marker; LateUpdate calls it every frame while following a target.
        /// </summary>
        public void MoveToPos(Vector3 worldPos)
        {
            _cameraBehavior.TeleportOn(worldPos);

            TilePoint coord = WorldMapHelper.GetCoordByPosition(worldPos);
            
            OnMoveViewport(coord, false);
        }

        /// <summary>
        /// Teleports and then calls OnMoveViewport with focus on, so CameraBehavior gets both
        /// TeleportOn and FocusOn for the same position.
        /// </summary>
        public void MoveToWorldPointAndFocus(TilePoint tilePoint)
        {
            Vector3 targetMovePos = WorldMapHelper.GetPositionByCoord(tilePoint);
			UiManager.CODWindowManager.Instance.CloseAllPopup();
            _cameraBehavior.TeleportOn(targetMovePos);
            OnMoveViewport(tilePoint, true);

            SetTileSelected(tilePoint);
        }

        public void OnEnable()
        {
            //pool init
            SpawnPoolReference.Current = _objectPool;
            // AreaDataReady rebuilds the buildings when area data requested by OnMoveViewport is
            // reported ready.
            ModelView.AreaDataReady += UpdateViewportData;
            ModelView.RefreshHomeFollow += RefreshHomeFollowAction;
            _vpArea.ViewportDataChanged += OnViewportDataChanged;

            GotoTile += OnMoveTo;
            QuickGotoTile += MoveToPos;
            ClickMarchArmy += OnLocaltionMarchArmy;

            ViewportArea.OnDeleteCacheTilePoint += RemoveTilePointCache;
            NetHelper.LoginSuccessEvent += OnReConnect;
            ForceGuideView.OnSearchTargetEvent += OnSearchTargetEvent;

            // The PVE home view is opened on every enable, not just the first one.
            CODWindowManager.Instance.Open(UiViewEnum.PveHomeNewView, null, WindowLayer.GameGui,
                WindowAni.DefaultOpen);
			
			// The lookup needs a "HomeFollow" child under CanvasInfo; once found, its button
			// teleports via the two-argument MoveToPos.
			if (_hf == null)
			{
				_hf = Singleton<CanvasInfo>.Instance.transform.Find("HomeFollow").GetComponent<HomeFollow>();
				if (_hf != null)
				{
					_hf.BtnAction = MoveToPos;
				}
			}

            if (_hf != null)
            {
				_hf.gameObject.SetActive(true);
            }
			
            // Default center is the player's coordinate; the branch below may replace it.
            PlayerDatas.PlayerData.CenterCoord = PlayerModel.PlayerData.Coord;

            // A pending move is handled here only after Start has run; on the first enable the
            // flag is left set so that Start consumes it.
            if (NoObjSingleton<WorldMapData>.Instance.IsMoveToPoint && IsInitWorld)
            {
                PlayerDatas.PlayerData.CenterCoord = NoObjSingleton<WorldMapData>.Instance.MoveToPoint;
                NoObjSingleton<WorldMapData>.Instance.IsMoveToPoint = false;
                MoveToWorldPointAndFocus(PlayerDatas.PlayerData.CenterCoord);
            }
            else
            {
                PlayerDatas.PlayerData.CenterCoord = PlayerModel.PlayerData.Coord;
                // On the first enable the castle level is not synced; UpdateViewportData still
                // runs with the camera wherever it is at that moment.
                if (IsInitWorld)
                {
                    UpdateMyCastleLevel();
                }
                UpdateViewportData();
            }
        }

        /// <summary>
        /// Takes the level of the highest building with type id 101 and writes it into the
        /// ViewportData point at the player's coordinate if that point has PlayerInfo and the level
        /// differs. This method does not set IsDirty, so it does not by itself cause
        /// UpdateViewportData to re-Init the spawned view.
        /// </summary>
        private void UpdateMyCastleLevel()
        {
            int level = CityModelView.GetMaxLevelBuildingBaseModelViewByTypeId(101).Level;

            var headquater = NoObjSingleton<ViewportData>.Instance.GetPoint(PlayerModel.PlayerData.Coord);
            if (headquater != null && headquater.PlayerInfo != null)
            {
                if (headquater.PlayerInfo.CastleLevel != level)
                {
                    headquater.PlayerInfo.CastleLevel = level;
                }
            }
        }

        /// <summary>
        /// Detaches everything attached in OnEnable and hides the home-follow widget; spawned
        /// buildings, tiles and marches stay in their caches.
        /// </summary>
        public void OnDisable()
        {
            ModelView.AreaDataReady -= UpdateViewportData;
            ModelView.RefreshHomeFollow -= RefreshHomeFollowAction;
            _vpArea.ViewportDataChanged -= OnViewportDataChanged;

            GotoTile -= OnMoveTo;
            QuickGotoTile -= MoveToPos;
            ClickMarchArmy -= OnLocaltionMarchArmy;

            ViewportArea.OnDeleteCacheTilePoint -= RemoveTilePointCache;
            NetHelper.LoginSuccessEvent -= OnReConnect;
            ForceGuideView.OnSearchTargetEvent -= OnSearchTargetEvent;

            if (_hf != null)
            {
				_hf.gameObject.SetActive(false);
            }
        }

        protected void Update()
        {
            if (Go)
            {
                // Inspector jump: uses the same path as GotoTile.
                OnMoveTo(new TilePoint(GotoX, GotoY));
                Go = false;
            }
        }

        /// <summary>
        /// Moves the tile marker to the tile's world position and shows it, without opening any
        /// menu.
        /// </summary>
        public void SetTileSelected(TilePoint Coord)
        {
            Vector3 pos = WorldMapHelper.GetPositionByCoord(Coord);
            SelectedTileFx.position = pos;
            SelectedTileFx.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only works once the player's own tile has a spawned building; the marker is parented
        /// under it at local zero so it moves with that object.
        /// </summary>
        public void SetPlayerCoordSelected()
        {
            TilePoint Coord = PlayerModel.PlayerData.Coord;
            if (_generatedBuildingCache.ContainsKey(Coord))
            {
                SelectedCityFx.SetParent(_generatedBuildingCache[Coord].transform, false);
                SelectedCityFx.localPosition = Vector3.zero;
                SelectedCityFx.gameObject.SetActive(true);
            }
        }

        public void OnTryMigrate()
        {
        }

        /// <summary>
        /// Acts only on armies that are still in the cache: it removes the entry, lets the army
        /// clean up, and then returns both the army and its line to the pool.
        /// </summary>
        private void CleanupMarch(MarchArmy ma)
        {
            if (_generatedMarchCache.ContainsKey(ma.ModelView.MarchInfo.MarchId))
            {
                _generatedMarchCache.Remove(ma.ModelView.MarchInfo.MarchId);
                ma.Cleanup();
                _objectPool.Despawn(ma.transform);
                _objectPool.Despawn(ma.MarchLine);
            }
        }

        /// <summary>
        /// Brings the spawned armies in line with PlayerData.MarchInfoData. Armies whose ids are
        /// gone are cleaned up, known ids are refreshed through ShowExpedition, and new ids get a
        /// line and an army.
        /// </summary>
        public void OnShowMarch()
        {
            MapField<long, MarchInfo> list = PlayerModel.PlayerData.MarchInfoData;

            // Ids are collected first and removed in a second loop, since removing from a
            // Dictionary while enumerating it throws.
            List<long> toRemove = new List<long>();
            foreach (var pair in _generatedMarchCache)
            {
                if (!list.ContainsKey(pair.Key))
                {
                    toRemove.Add(pair.Key);
                }
            }

            foreach (long key in toRemove)
            {
                CleanupMarch(_generatedMarchCache[key]);
                _generatedMarchCache.Remove(key);
            }

            foreach (KeyValuePair<long, MarchInfo> pair in list)
            {
                MarchInfo march = pair.Value;
                if (_generatedMarchCache.ContainsKey(march.MarchId))
                {
                    MarchArmy ma = _generatedMarchCache[march.MarchId];
                    ma.ShowExpedition(march, this);
                    continue;
                }

                //Show March Line
                Vector3 fromRp = WorldMapHelper.GetPositionByCoord(march.FromTile());
                // The line is spawned at the start tile, rotated 90 degrees about the x axis, and
                // handed to the army before ShowExpedition runs, so the army has its line while it
                // lays out the route.
                Transform lt = _objectPool.Spawn(MarchLinePrefab.transform, fromRp, Quaternion.AngleAxis(90, Vector3.right));

                //Show March Army
                Transform t = _objectPool.Spawn(MarchArmyPrefab.transform);
                MarchArmy marchArmy = t.GetComponent<MarchArmy>();
                marchArmy.MarchLine = lt;
                marchArmy.ShowExpedition(march, this);
                _generatedMarchCache[march.MarchId] = marchArmy;
            }
        }

        /// <summary>
        /// Click entry point. A tile without viewport data gets a default point, so the
        /// OnWorldPointClick event and the menus always receive a non-null point.
        /// </summary>
        public void SelectTile(Vector3 worldPos)
        {
            TilePoint coord = WorldMapHelper.GetCoordByPosition(worldPos);
            Debug.Log(worldPos);

            //Update Selected Point
            TilePointData wpData = NoObjSingleton<ViewportData>.Instance.GetPoint(coord);
            if (wpData == null)
            {
                wpData = WorldMapHelper.CreateDefaultWp(coord);
            }

            Utility.SafePostEvent(EventHelper.OnWorldPointClick, wpData);

            // Clicking an empty plain or obstacle tile while the building menu is open only closes
            // that menu and hides the marker, which makes a second click on open ground act as a
            // dismiss.
            if (wpData.Type == default(WorldPointType))
            {
                bool isSelectResTile = Singleton<WorldMapOrgData>.Instance.IsPlain(coord.X, coord.Z) ||
                                       Singleton<WorldMapOrgData>.Instance.IsObstacle(coord.X, coord.Z);
                if (isSelectResTile && CODWindowManager.Instance.CheckOpenWindow(UiViewEnum.BuildingMenu))
                {
                    CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
                    SelectedTileFx.gameObject.SetActive(false);
                    return;
                }
            }

            SelectedTileFx.gameObject.SetActive(true);

            UnityEngine.GameObject areaTip = UiManager.CODWindowManager.Instance.GetWindowByName(UiViewEnum.BuildAreaInfo.ToString());
            // While the build area info window is showing, clicks on points that are not of build
            // type stop here: the marker is shown but not moved, and no menu opens.
            if (areaTip != null && (areaTip.activeSelf && !wpData.IsBuildType()) )
            {
                return;
            }

            // The marker and menu use the point's BasePointData coordinate rather than the clicked
            // tile.
            Vector3 goPos = WorldMapHelper.GetPositionByCoord(wpData.BasePointData.Coord);
            SelectedTileFx.position = goPos;
            
            var param = new BuildingMenuModelView.BuildingMenuParam();

            float delayTime = 0;

            Vector2 menuPos = Utility.GetCanvasPositionFromWorldPosition(goPos, WorldCamera);
            // The menu stays at its canvas position only inside a central box: x within plus or
            // minus width/4 and y from -height/3 to height/4. On a 1920x1080 screen that is x from
            // -480 to 480 and y from -360 to 270. Outside it, the camera focuses on the point, the
            // menu goes to canvas zero and opens after a 0.5 second delay.
            if (menuPos.x < -Screen.width/4f || menuPos.x > Screen.width/4f || menuPos.y < -Screen.height/3f || menuPos.y > Screen.height/4f)
            {
                menuPos = Vector3.zero;
                OnMoveViewport(wpData.BasePointData.Coord, true);
                delayTime = 0.5f;
            }
            else
            {
                OnMoveViewport(wpData.BasePointData.Coord, false);
            }

            param.menuPos = menuPos;
            param.mp = wpData.BasePointData;
            param.delayTime = delayTime;
            param.marchInfo = NoObjSingleton<MarchManager>.Instance.GetMarchInfoByPoint(wpData.BasePointData.Coord);

            // Monster points open their own info popup and skip the building menu entirely.
            if (wpData.Type == WorldPointType.PointtypeMonster)
            {
                NoObjSingleton<WorldMapData>.Instance.SelectedCoord = wpData.BasePointData.Coord;
                Utility.SafePostEvent(ClickType, "Monster");
                CODWindowManager.Instance.Open(UiViewEnum.MonsterInfo, wpData, WindowLayer.Popup, WindowAni.DefaultOpen);
                return;
            }

            // Only logs the terrain kind of an empty tile; the flow continues to the building menu
            // either way.
            if (wpData.Type == default(WorldPointType))
            {
                if (Singleton<WorldMapOrgData>.Instance.IsPlain(coord.X, coord.Z))
                {
                    Debug.Log("Plain");
                }
                else if (Singleton<WorldMapOrgData>.Instance.IsObstacle(coord.X, coord.Z))
                {
                    Debug.Log("Obstacle");
                }
                else if (Singleton<WorldMapOrgData>.Instance.IsKingdom(coord.X, coord.Z))
                {
                    Debug.Log("Kingdom");
                }
                else if (Singleton<WorldMapOrgData>.Instance.IsImperialCity(coord.X, coord.Z))
                {
                    Debug.Log("ImperialCity");
                }
                else
                {
                    Debug.Log("UnKnown Tile");
                }
            }
            
            // While a city move is in progress no building menu opens and the selected and center
            // coordinates stay unchanged.
            if(!NoObjSingleton<WorldMapData>.Instance.IsMoveCity)
            {
                param.HeadquaterPrefab = HeadquaterPrefab;
                param.UserFunBuildPrefab = UserFunBuildPrefab;

                CODWindowManager.Instance.Open(UiViewEnum.BuildingMenu, param, WindowLayer.SinglePVEUI, WindowAni.DefaultOpen);
                NoObjSingleton<WorldMapData>.Instance.SelectedCoord = wpData.BasePointData.Coord;
                NoObjSingleton<WorldMapData>.Instance.MapCenterPoint = wpData.BasePointData.Coord;
            }
        }

        /// <summary>
        /// Raised through GotoTile: focuses the camera on the tile without teleporting, unlike
        /// MoveToWorldPointAndFocus.
        /// </summary>
        private void OnMoveTo(TilePoint mapPos)
        {
			UiManager.CODWindowManager.Instance.CloseAllPopup();
            OnMoveViewport(mapPos, true);
            SetTileSelected(mapPos);
        }

        /// <summary>
        /// Requests area data around mapPos, stores it as the shared center and tells
        /// OnWorldPointMove listeners. It then rebuilds buildings at once from whatever
        /// ViewportData already holds; AreaDataReady runs UpdateViewportData again when it is
        /// raised.
        /// </summary>
        public void OnMoveViewport(TilePoint mapPos, bool needFocus)
        {
            ModelView.UpdateAreaDataWithCenter(mapPos);
            PlayerDatas.PlayerData.CenterCoord = mapPos;
            Utility.SafePostEvent(OnWorldPointMove, mapPos);
            if (needFocus)
            {
                
                var pos = WorldMapHelper.GetPositionByCoord(mapPos);
                _cameraBehavior.FocusOn(pos);
            }

            UpdateViewportData();
        }

        /// <summary>
        /// Raised by ViewportArea: drops every point flagged MarkDel, despawning its building if
        /// one exists.
        /// </summary>
        public void OnViewportDataChanged()
        {
            _toRemoveList.Clear();
            Dictionary<TilePoint, TilePointData> dictPoints = NoObjSingleton<ViewportData>.Instance.Points;
            foreach (KeyValuePair<TilePoint, TilePointData> kv in dictPoints)
            {
                if (kv.Value.MarkDel)
                {
                    _toRemoveList.Add(kv.Key);
                }
            }

            // Removal runs in a second loop because deleting from Points during the first loop
            // would break its enumeration.
            foreach (var key in _toRemoveList)
            {
                if (_generatedBuildingCache.ContainsKey(key))
                {
                    _objectPool.Despawn(_generatedBuildingCache[key].transform);
                    _generatedBuildingCache.Remove(key);
                }

                // The point's timer is unregistered whether or not a building had been spawned for
                // it.
                Singleton<GlobalTimer>.Instance.UnRegister(dictPoints[key].GlobalTimerGuid);
                dictPoints.Remove(key);
            }
        }

        /// <summary>
        /// Ground tiles are rebuilt only through this method; camera moves in this class refresh
        /// buildings alone.
        /// </summary>
        public void UpdateViewportTiles()
        {
            UpdateViewportGroundTiles();
            UpdateViewportData();
        }

        /// <summary>
        /// Works on the camera rectangle from the ViewPortDelta margins, and every coordinate in it
        /// is visited. For example, corners (10,20) and (12,22) give 3 by 3, so 9 tiles.
        /// </summary>
        private void UpdateViewportData()
        {
            var pair = WorldMapHelper.GetLeftBottomAndRightToPair(WorldCamera, ViewPortDeltaLeft, ViewPortDeltaRight, ViewPortDeltaTop, ViewPortDeltaBottom);
            List<TilePoint> toRemoveList = new List<TilePoint>();
            var viewportData = NoObjSingleton<ViewportData>.Instance;
            // First pass: cached buildings outside the rectangle, or whose point is now of build
            // type or flagged ForceRemoveCache, are marked for despawn; they are removed
            // afterwards so the cache is not changed during the loop.
            foreach (TilePoint Coord in _generatedBuildingCache.Keys)
            {
                //remove item left view port or building
                if (Coord.X < pair.Key.X || Coord.Z < pair.Key.Z || Coord.X > pair.Value.X || Coord.Z > pair.Value.Z)
                {
                    toRemoveList.Add(Coord);
                }
                else
                {
                    var wp = viewportData.GetPoint(Coord);
                    if (wp != null)
                    {
                        if (wp.IsBuildType() || wp.ForceRemoveCache)
                        {
                            toRemoveList.Add(Coord);
                        }
                    }
                }
            }

            foreach (TilePoint Coord in toRemoveList)
            {
                RemoveBuildingCache(Coord);
            }

            for (int x = pair.Key.X; x <= pair.Value.X; ++x)
            {
                for (int z = pair.Key.Z; z <= pair.Value.Z; ++z)
                {
                    var Coord = new TilePoint(x, z);
                    var tilePoint = viewportData.GetPoint(Coord);
                    // A tile with no viewport data keeps no building.
                    if (tilePoint == null)
                    {
                        RemoveBuildingCache(Coord);
                        continue;
                    }
                    // The flag is not reset here, so while it stays set, each call despawns the
                    // object and the branch below spawns a fresh one.
                    if (tilePoint.ForceRemoveCache)
                    {
                        RemoveBuildingCache(Coord);
                    }
                    if (_generatedBuildingCache.ContainsKey(Coord))
                    {
                        // Existing objects are re-initialised only when their point is dirty, and
                        // the flag is cleared so later calls do not repeat it.
                        if (tilePoint.IsDirty)
                        {
                            _generatedBuildingCache[tilePoint.Coord].GetComponent<BuildingView>().Init(tilePoint);
                            tilePoint.IsDirty = false;
                            AddCastleEffect(tilePoint);
                        }
                    }
                    else
                    {
                        // GenerateBuildingAndAddCache can spawn nothing, for example for a user
                        // point with a castle function type, so such tiles reach this branch again
                        // on every call.
                        GenerateBuildingAndAddCache(tilePoint);
                        AddCastleEffect(tilePoint);
                    }
                }
            }

            // Listeners on ChangePosAction are told once the visible buildings are up to date.
            Utility.SafePostEvent(ChangePosPost.ChangePosAction);
        }

        /// <summary>
        /// Applies only to a user point with PlayerInfo whose host is the local player and which
        /// has a spawned object. The single effect object is moved onto it and is not turned off
        /// here.
        /// </summary>
        private void AddCastleEffect(TilePointData wp)
        {
            if (wp.Type == WorldPointType.PointtypeUser && wp.PlayerInfo != null && wp.HostUUID == PlayerModel.PlayerData.Id && _generatedBuildingCache.ContainsKey(wp.Coord))
            {
                MyCityCastleEffect.SetActive(true);
                MyCityCastleEffect.transform.position = _generatedBuildingCache[wp.Coord].transform.position;
            }
        }

        /// <summary>
        /// Raised by ViewportArea.OnDeleteCacheTilePoint and passed straight to
        /// RemoveBuildingCache.
        /// </summary>
        private void RemoveTilePointCache(TilePoint tilePoint)
        {
            RemoveBuildingCache(tilePoint);
        }

        /// <summary>
        /// Does nothing for coordinates without a spawned object.
        /// </summary>
        private void RemoveBuildingCache(TilePoint tilePoint)
        {
            if (_generatedBuildingCache.ContainsKey(tilePoint))
            {
                _objectPool.Despawn(_generatedBuildingCache[tilePoint].transform);
                _generatedBuildingCache.Remove(tilePoint);
            }
        }

        /// <summary>
        /// Picks a prefab by point type: HeadquaterPrefab for user points with no castle function
        /// type, ResourceTilePrefab for the four resource types, MonsterTilePrefab for monsters.
        /// Any other type spawns nothing. Each object is spawned under the building layer and
        /// initialised with the point.
        /// </summary>
        private void GenerateBuildingAndAddCache(TilePointData wp)
        {
            GameObject building = null;

            switch (wp.Type)
            {
                case WorldPointType.PointtypeUser:
                    if (wp.CastleFunType == WorldCastleFunType.None)
                    {
                        building = _objectPool.Spawn(HeadquaterPrefab.transform, _buildingLayerRoot).gameObject;
                        BuildingView bv = building.GetComponent<BuildingView>();
                        bv.Init(wp);
                    }

                    break;

                case WorldPointType.PointtypeResourceOil:
                case WorldPointType.PointtypeResourceSteel:
                case WorldPointType.PointtypeResourceCan:
                case WorldPointType.PointtypeResourceTombarthite:
                    building = _objectPool.Spawn(ResourceTilePrefab.transform, _buildingLayerRoot).gameObject;
                    BuildingView resbv = building.GetComponent<BuildingView>();
                    resbv.Init(wp);
                    break;
                case WorldPointType.PointtypeMonster:
                    building = _objectPool.Spawn(MonsterTilePrefab.transform, _buildingLayerRoot).gameObject;
                    BuildingView monsterbv = building.GetComponent<BuildingView>();
                    monsterbv.Init(wp);
                    break;
            }

            if (building != null)
            {
                // UpdateViewportData calls this only for uncached coordinates, so the branch below
                // runs only when another caller adds a point that is already cached.
                if (!_generatedBuildingCache.ContainsKey(wp.Coord))
                {
                    _generatedBuildingCache.Add(wp.Coord, building);
                }
                else
                {
                    // For build-type points the old object is despawned and replaced by the new
                    // one; the message is logged in either case.
                    if (wp.IsBuildType())
                    {
                        _objectPool.Despawn(_generatedBuildingCache[wp.Coord].transform);
                        _generatedBuildingCache.Remove(wp.Coord);
                        _generatedBuildingCache.Add(wp.Coord, building);
                    }

                    EDebug.Log(" error building cache the same Model ");
                }
            }
        }

        /// <summary>
        /// Same rectangle as UpdateViewportData, handled per layer. Tiles outside it, or under a
        /// point of build type, are despawned, and then each coordinate in the rectangle gets one
        /// tile per layer that the tile map has a prefab name for.
        /// </summary>
        private void UpdateViewportGroundTiles()
        {
            var pair = WorldMapHelper.GetLeftBottomAndRightToPair(WorldCamera, ViewPortDeltaLeft, ViewPortDeltaRight, ViewPortDeltaTop, ViewPortDeltaBottom);
            var viewportData = NoObjSingleton<ViewportData>.Instance;
            List<TilePoint> toRemoveList = new List<TilePoint>();
            foreach (var tileLayer in _viewPortTileLayers)
            {
                toRemoveList.Clear();
                foreach (TilePoint Coord in tileLayer.Value.Keys)
                {
                    if (Coord.X < pair.Key.X || Coord.Z < pair.Key.Z || Coord.X > pair.Value.X || Coord.Z > pair.Value.Z)
                    {
                        toRemoveList.Add(Coord);
                        continue;
                    }
                    
                    var wp = viewportData.GetPoint(Coord);
                    if (wp != null && wp.IsBuildType())
                    {
                        toRemoveList.Add(Coord);
                    }
                }

                foreach (TilePoint Coord in toRemoveList)
                {
                    _groundTilePool.Despawn(tileLayer.Value[Coord]);
                    tileLayer.Value.Remove(Coord);
                }
            }

            for (int x = pair.Key.X; x <= pair.Value.X; ++x)
            {
                for (int z = pair.Key.Z; z <= pair.Value.Z; ++z)
                {
                    var Coord = new TilePoint(x, z);
                    var buildWp = viewportData.GetPoint(Coord);
                    // Coordinates whose point is of build type get no ground tile on any layer.
                    if (buildWp != null && buildWp.IsBuildType())
                    {
                        continue;
                    }
                    foreach (var tileLayer in _viewPortTileLayers)
                    {
						// A layer that already has a tile at this coordinate is left alone, so
						// repeated calls only fill gaps.
						if (tileLayer.Value.ContainsKey(Coord))
						{
							continue;
						}

						var prefabName = Singleton<WorldMapTileMapData>.Instance.GetPrefabName(Coord.X, Coord.Z, tileLayer.Key);
						// An empty name means this layer has nothing at this coordinate.
						if (string.IsNullOrEmpty(prefabName))
						{
							continue;
						}

						Transform prefab = null;
						foreach (var tilePrefabInfo in TilePrefabList.Where(tilePrefabInfo => tilePrefabInfo.Name == prefabName))
						{
							prefab = tilePrefabInfo.Prefab;
						}
						var trans = _groundTilePool.Spawn(prefab);

						trans.parent = _tileLayers[tileLayer.Key];
						// Every tile is scaled uniformly by 2.
						trans.transform.localScale = new Vector3(2, 2, 2);
						// The coordinate's map position is applied as a local position under the
						// layer transform.
						trans.localPosition = WorldMapHelper.GetPositionByCoord(Coord);

						// Coordinate labels: Find reuses a "Point" label already on the tile, so
						// each tile instance carries at most one label, whose text is refreshed on
						// every spawn.
						if(NoObjSingleton<WorldMapData>.Instance.IsShowWroldPointDev)
						{
							var textMesh = trans.Find("Point");
							if (!textMesh)
							{
								var tipTrans = new GameObject("Point");
								tipTrans.AddComponent<TextMesh>().text = "(" + Coord.X + "," + Coord.Z + ")";
								tipTrans.transform.parent = trans.transform;
								tipTrans.transform.localPosition = new Vector3(-0.8f,0,0);
								tipTrans.transform.localRotation = Quaternion.Euler(100, 180, 180);
								tipTrans.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
							}
							else
							{
								var mesh = textMesh.gameObject.GetComponent<TextMesh>();
								mesh.text = "(" + Coord.X + "," + Coord.Z + ")";
							}
						}

						tileLayer.Value.Add(Coord, trans);
                    }
                }
            }
        }

        //只为显示当前点击的坐标的 点 可建造样式，不改动witeTile的数据
        public void UpdateSelectTileFx(Vector3 worldPos)
        {
            // Unlike SelectTile, this uses the point's own Coord rather than BasePointData, posts
            // no event and opens no menu, but it still moves the shared MapCenterPoint.
            TilePoint coord = WorldMapHelper.GetCoordByPosition(worldPos);

            //Update Selected Point
            TilePointData wpData = NoObjSingleton<ViewportData>.Instance.GetPoint(coord);
            if (wpData == null)
            {
                wpData = WorldMapHelper.CreateDefaultWp(coord);
            }

            Vector3 pos = WorldMapHelper.GetPositionByCoord(wpData.Coord);
            SelectedTileFx.position = pos;
            NoObjSingleton<WorldMapData>.Instance.MapCenterPoint = wpData.Coord;
            var temp = SelectedTileFx.GetComponent<SelectedTileFxModel>();
            temp.SetBanDisplay();
        }

        public void LateUpdate()
        {
            // Unity's bool conversion on the Transform is false once the target is destroyed, so
            // following stops on its own. While it is true, MoveToPos teleports the camera and
            // reloads the viewport every frame.
            if (_focusOnTarget)
            {
                MoveToPos(_focusOnTarget.position);
            }
        }

        private Transform _focusOnTarget;

        /// <summary>
        /// Replaces any earlier target; LateUpdate follows it from the next frame.
        /// </summary>
        public void FocusOnTarget(Transform trans)
        {
            _focusOnTarget = trans;
        }

        public void CancelFocusOnTarget(Transform trans = null)
        {
            // Called with null it always stops following; called with a transform it stops only if
            // that transform is the current target, so one caller cannot cancel another's follow.
            if (trans == null || _focusOnTarget == trans)
            {
                _focusOnTarget = null;
            }
        }
        
        /// <summary>
        /// Raised through ClickMarchArmy; marches with no spawned army are ignored.
        /// </summary>
        private void OnLocaltionMarchArmy(MarchInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (!_generatedMarchCache.ContainsKey(info.MarchId))
            {
                return;
            }

            // A collecting march selects its destination tile through the normal click path and
            // opens that tile's menu; any other state opens the army's own menu.
            if (info.MarchState == MarchState.Collect)
            {
                SelectTile(WorldMapHelper.GetPositionByCoord(info.ToTile()));
            }
            else
            {
                _generatedMarchCache[info.MarchId].ShowMenu();
            }
        }

        /// <summary>
        /// Raised by NetHelper.LoginSuccessEvent: closes the building menu and then hands the
        /// reconnect to the model view.
        /// </summary>
        private void OnReConnect()
        {
            CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
            ModelView.OnReConnect();
        }

        /// <summary>
        /// The guide's target search uses the same click path as a player tap on that world
        /// position.
        /// </summary>
        private void OnSearchTargetEvent(UnityEngine.Vector3 v3)
        {
            SelectTile(v3);
        }
    }
}
