/*
 * Runs the zoomable mini-map window. Refresh stores the player's home position, and Start maps it
 * and the camera centre from world space into the mini-map's local space, shifts the background so
 * that centre is on screen and sets it to triple scale; Update then shrinks it 0.2 per frame back
 * to unit scale before accepting taps. A still tap, or the centre-city or my-city button, goes
 * through CheckAndMove, which clamps the pan with CheckOffset, animates the map in MoveMap and
 * finally converts the point back to a world tile in GoToBigMap, posts it to the world map and
 * closes. AlreadyClicked then blocks further map taps.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.View.World;
using DG.Tweening;
using System;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.World
{
    /// <summary>
    /// 小地图
    /// </summary>
    public class SmallMapView : Window<SmallMapModelView>
    {
        #region 序列化字段
        [SerializeField]
        protected Button BackBtn;//返回按钮

        [SerializeField]
        protected Button LegendGroup;//图例组

        [SerializeField]
        protected Button Toggle1;//按钮1

        [SerializeField]
        protected Button Toggle2;//按钮2

        [SerializeField]
        protected Button CenterCityBtn;//回到中心按钮

        [SerializeField]
        protected GameObject ResourceField;//资源点页面

        [SerializeField]
        protected GameObject ResourceTips;//资源提示

        #endregion

        #region 公有变量
        public GameObject Bg;//地图背景 
        public RectTransform SmallMapRect;//小地图Rect
        public RectTransform Canvas;//画板
        public GameObject CameraCenterMark;//相机中心
        public GameObject PositionMark;
        #endregion

        #region 私有变量
        /// <summary>
        /// Mouse position at press; on release it is overwritten with the press-to-release delta,
        /// and only a zero delta counts as a tap.
        /// </summary>
        private Vector3 Vec;
        private Vector3 MapScale; //地图大小
        /// <summary>
        /// Set to (3,3,1) in Start and stepped down toward MapScale by Update, which uses their
        /// equality to end the entry zoom.
        /// </summary>
        private Vector3 StartScale;//开始时地图的大小
        /// <summary>
        /// Set once the entry zoom reaches MapScale; mouse releases before then are ignored.
        /// </summary>
        private bool EnterSuccessful; //进入成功
        /// <summary>
        /// Set by the legend, toggle and city buttons so the mouse release from that same click is
        /// not taken as a map tap; Update clears it on that release.
        /// </summary>
        private bool IsNotSmallRect; //点击其他区域
        /// <summary>
        /// Set by the first CheckAndMove that gets past the bounds check and never cleared in this
        /// class, so later map taps are ignored while the move animation plays.
        /// </summary>
        private bool AlreadyClicked; //已经点击过
        private float SmallMapW;//小地图宽高
        private float SmallMapH;
        private float BounderH;//绑定到Bg的宽高
        private float BounderW;
        private float WorldMapW;
        private float WorldMapH;
        /// <summary>
        /// Computed in Start as half of Bg's width minus the Bg-local x of the screen's right edge
        /// (UpLength likewise from height and the top edge); CheckCenterOffSet uses them as the
        /// largest starting shift.
        /// </summary>
        private float LeftLength;//离左边的长度
        private float UpLength; //离上边的长度
        private Vector3 ScreenCenterPointInCanvas; //屏幕中心点在Canvas中的位置
        private Vector3 LocalPos;
        private HomeFollow _hf;

        /// <summary>
        /// World position of the player's tile, set by Refresh; Start reads it to place
        /// PositionMark, so Refresh must have run first.
        /// </summary>
        private Vector3 HomePos;

        #endregion
        protected override void Refresh(object dataChangedInfos = null)
        {
            HomePos = WorldMapHelper.GetPositionByCoord(ModelView.PlayerTilePoint);
        }


        public void Start()//开始的时候跟新小地图的位置
        {
          EnterSuccessful = false;
            MapScale=new Vector3(1,1,1);
            StartScale= new Vector3(3,3,1);
            SmallMapW = SmallMapRect.rect.width;
            SmallMapH = SmallMapRect.rect.height;
            BounderW = Bg.GetComponent<RectTransform>().rect.width;
            BounderH = Bg.GetComponent<RectTransform>().rect.height;

            // World extents are the absolute x and z distances from tile (0,0) to corner tiles
            // built from WorldMapData's limits; both map conversions scale by them.
            WorldMapW = Abs(WorldMapHelper.GetPositionByCoord(new TilePoint(NoObjSingleton<WorldMapData>.Instance.WorldMapMaxWidth, NoObjSingleton<WorldMapData>.Instance.WorldMapMinX)).x -
                            WorldMapHelper.GetPositionByCoord(new TilePoint(0, 0)).x);

            WorldMapH = Abs(WorldMapHelper.GetPositionByCoord(new TilePoint(NoObjSingleton<WorldMapData>.Instance.WorldMapMinY, NoObjSingleton<WorldMapData>.Instance.WorldMapMaxHeight)).z-
                           WorldMapHelper.GetPositionByCoord(new TilePoint(0, 0)).z);

            var homePos = MapPosToCanVaspos(HomePos);
          
        
            PositionMark.gameObject.SetActive(true);
            PositionMark.GetComponent<RectTransform>().localPosition = homePos;

            LeftLength = BounderW / 2 - Utility.GetLocalPosFromScreenPos(Canvas, Bg.GetComponent<RectTransform>(), new Vector3(UnityEngine.Screen.width, 0, 0)).x;
            UpLength = BounderH / 2 - Utility.GetLocalPosFromScreenPos(Canvas, Bg.GetComponent<RectTransform>(), new Vector3(0, UnityEngine.Screen.height, 0)).y;
            var localPos = new Vector3();

            // Tile (750,750) is the tile OnCenterCityBtnClick uses for the centre city; when the
            // camera centre is there the mark goes on CenterCityBtn itself instead of a converted
            // position.
            if (PlayerData.CenterCoord.X == 750 && PlayerData.CenterCoord.Z == 750)
            {
                localPos =CenterCityBtn.GetComponent<RectTransform>().localPosition;
            }
            else
            {
                localPos = MapPosToCanVaspos(WorldMapHelper.GetPositionByCoord(PlayerData.CenterCoord)); //获取相机中心在本地的坐标
            }

       
            // The starting shift is clamped twice: CheckOffset keeps the map's edges within the
            // screen, then CheckCenterOffSet caps it to plus or minus LeftLength and UpLength.
            var localOffSet = CheckOffset(localPos);         //把本地的坐标修正之后取得偏移量
            localOffSet=CheckCenterOffSet(localOffSet); //根据判断的情况给两个值赋不同的数值 

            CameraCenterMark.GetComponent<RectTransform>().localPosition = localPos;//把相机中心标记移动到在本地相机中的坐标
            CameraCenterMark.gameObject.SetActive(true);
            Bg.GetComponent<RectTransform>().localPosition += localOffSet; //把小地图移动到和相机中心标记重合的位置
            // Triple scale is the first state of the entry zoom that Update reverses.
            Bg.GetComponent<RectTransform>().localScale = StartScale;   //小地图显示的大小
        }

        /// <summary>
        /// Listeners added here are removed in OnDisable, so enabling the window again does not
        /// stack handlers; the canvas is looked up again on each enable.
        /// </summary>
        public void OnEnable()
        {
            Canvas = Singleton<CanvasInfo>.Instance.GetComponent<RectTransform>();
            BackBtn.onClick.AddListener(OnBackClick);
            LegendGroup.onClick.AddListener(OnOtherRectClick);
            Toggle1.onClick.AddListener(OnOtherRectClick);
            Toggle2.onClick.AddListener(OnOtherRectClick);
            CenterCityBtn.onClick.AddListener(OnCenterCityBtnClick);
            PositionMark.GetComponent<Button>().onClick.AddListener(OnMyCityBtnClick);
            // HomeFollow is found under the canvas and shrunk to zero scale on the first enable;
            // OnDisable sets it back to MapScale, which is unit scale.
            if (_hf == null)
            {
               _hf= Singleton<CanvasInfo>.Instance.transform.Find("HomeFollow").GetComponent<HomeFollow>();
               _hf.transform.localScale = new Vector3(0,0,0);
            }
        }

        public void OnDisable()
        {
            BackBtn.onClick.RemoveListener(OnBackClick);
            LegendGroup.onClick.RemoveListener(OnOtherRectClick);
            Toggle1.onClick.RemoveListener(OnOtherRectClick);
            Toggle2.onClick.RemoveListener(OnOtherRectClick);
            CenterCityBtn.onClick.RemoveListener(OnCenterCityBtnClick);
            PositionMark.GetComponent<Button>().onClick.RemoveListener(OnMyCityBtnClick);
            _hf.transform.localScale = MapScale;

        }

        public void Update()//判断地图放大到什么程度，只在地图开启的时候播放放大动画的特效
        {
            // The zoom steps 0.2 per frame, so 3 to 1 takes ten frames; Unity's approximate
            // Vector3 equality lets the accumulated float steps still match MapScale.
            if (StartScale != MapScale)
            {
                Bg.GetComponent<RectTransform>().localScale -= new Vector3(0.2f, 0.2f, 0); //地图SCale的变化
                StartScale = Bg.GetComponent<RectTransform>().localScale;
            }
            else
            {
                EnterSuccessful = true;
            }


            if (Input.GetMouseButtonDown(0))//获取点击的位置
            {
                Vec = Input.mousePosition;
               
            }

            // A release counts as a tap only when the pointer did not move at all between press
            // and release; any drag, even one pixel, skips it.
            if (Input.GetMouseButtonUp(0) && EnterSuccessful) //鼠标抬起并且打开页面动效播放结束 并且转化坐标的地图没有被关闭
            {
                if (!IsNotSmallRect && !AlreadyClicked)
                {
                    Vec = Input.mousePosition - Vec; //判断鼠标是否移动，拖动地图
                    if (Vec == Vector3.zero)
                    {
                       
                            CheckAndMove(Input.mousePosition); //方法被调用
                        
                    }

                }
                else
                {
                    // The release that ends a button click only clears the flag, so that click
                    // cannot also move the map.
                    IsNotSmallRect = false;
                }

            }
        }
        /// <summary>
        /// 显示资源点
        /// </summary>
        public void ShowResourceField()
        {
            // Called by SmallMapButton; the resource layer and its tip are always switched
            // together.
            ResourceField.SetActive(true);
            ResourceTips.SetActive(true);
        }
        /// <summary>
        /// 关闭资源点
        /// </summary>
        public void CloseResourceField()
        {
            ResourceField.SetActive(false);
            ResourceTips.SetActive(false);
        }

        /// <summary>
        /// The city buttons pass positions already in mini-map local space, while a tap is
        /// converted from screen space. Points beyond the mini-map rect's half width or height,
        /// e.g. x 260 on a 500-wide rect, are dropped before any state changes.
        /// </summary>
        private void CheckAndMove(Vector3 vec, bool isCenterCity = false, bool isMyCity = false)  //判断点击位置和移动坐标
        {
            if (isCenterCity)
            {
                LocalPos = vec; 
            }
            else if (isMyCity)
            {
                LocalPos = vec;
            }
            else
            {
                LocalPos = GetLocalPos(vec); //返回点击位置在Canvas中的位置添加一个判断
            }
         

            if ((LocalPos.x > SmallMapW / 2) || (LocalPos.x < -SmallMapW / 2) || (LocalPos.y > SmallMapH / 2) ||(LocalPos.y<-SmallMapH/2))//如果点击位置超过了小地图的范围则函数不继续执行
            {
                return;
            }


            // For the centre city, both the mark and the offset use CenterCityBtn's own position
            // rather than the converted tile position.
            if (isCenterCity)
            {
                CameraCenterMark.GetComponent<RectTransform>().localPosition = CenterCityBtn.GetComponent<RectTransform>().localPosition;
            }
            else
            {
                CameraCenterMark.GetComponent<RectTransform>().localPosition = LocalPos;
            }

            AlreadyClicked = true;
           
            Vector3 offsetVec=new Vector3();
            if (isCenterCity)
            {
                offsetVec = CheckOffset(CenterCityBtn.GetComponent<RectTransform>().localPosition); //得到和0点的偏移
            }
            else
            {
                offsetVec = CheckOffset(LocalPos); //得到和0点的偏移
            }
           
            MoveMap(offsetVec); //移动地图 

        }

        private void OnBackClick()//点击空白区返回的时候的触发
        {
            Close(WindowAni.CloseAniNone);
        }

        private void OnOtherRectClick()//点击其他区域图例不关闭地图
        {
            IsNotSmallRect = true;
        }

        private void GoToBigMap()//跳转到大地图
        {
            // Inverts MapPosToCanVaspos for LocalPos: with WorldMapW 1000 and SmallMapW 500, local
            // x 125 gives 1000 × 375 / 500 = 750.
            float x = WorldMapW * (LocalPos.x + SmallMapW / 2) / SmallMapW;
            float z= WorldMapH * (LocalPos.y + SmallMapH / 6) / SmallMapH;

            Vector3 vec=new Vector3(x,0,z);
            var tilePoint = WorldMapHelper.GetCoordByPosition(vec);
            // Coordinates within 10 of the 0 or 1500 edge snap to that edge, e.g. X 7 becomes 0
            // and 1495 becomes 1500; the position is then recomputed from the snapped tile and
            // both are posted.
            tilePoint.X = tilePoint.X < 10 ? 0 : tilePoint.X;
            tilePoint.X = 1500 - tilePoint.X < 10
                ? 1500 : tilePoint.X;
            tilePoint.Z = tilePoint.Z < 10 ? 0 : tilePoint.Z;
            tilePoint.Z = 1500 - tilePoint.Z < 10
                ? 1500 : tilePoint.Z;
            vec = WorldMapHelper.GetPositionByCoord(tilePoint);
            Utility.SafePostEvent(WorldMapView.QuickGotoTile, vec,tilePoint );
        }

        private float Abs(float index)
        {
            return Math.Abs(index);
        }


        private Vector3 GetLocalPos(Vector3 vec) //获取本地坐标
        {
            return Utility.GetLocalPosFromScreenPos(Canvas, SmallMapRect, vec);
        }

        private Vector3 MapPosToCanVaspos(Vector3 vec) //大地图坐标转换为小地图坐标
        {
            // Shifts the world point so the midpoint of the world width and a sixth of its height
            // sit at the origin, then scales by mini-map over world size; e.g. world x 750 with
            // widths 1000 and 500 gives (750 − 500) × 500 / 1000 = 125. World z becomes local y.
            Vector3 pos = new Vector3(vec.x - WorldMapW / 2, vec.z - WorldMapH / 6, 0);
            pos = new Vector3(SmallMapW * pos.x / WorldMapW, SmallMapH * pos.y / WorldMapH, 0);
            return pos;
        }

        /// <summary>
        /// Returns the shift that brings localPos under the screen centre, both in SmallMapRect
        /// space, and limits each axis: zero if the screen spans more than Bg, otherwise at most
        /// Bg's half size minus the screen edge's distance. E.g. BounderW 1000 with the left screen
        /// edge at x −300 allows 200, so a shift of 350 becomes 200. Also stores
        /// ScreenCenterPointInCanvas.
        /// </summary>
        private Vector3 CheckOffset(Vector3 localPos) //修正偏移
        {
            ScreenCenterPointInCanvas = GetLocalPos(new Vector3(Screen.width / 2, Screen.height / 2, 0)); //计算出来点击位置在Canvas中的位置

            Vector3 vec = ScreenCenterPointInCanvas - localPos; //移动的偏移量 

            float width = GetLocalPos(new Vector3(Screen.width, 0, 0)).x - GetLocalPos(Vector3.zero).x;
            float height = GetLocalPos(new Vector3(0, Screen.height, 0)).y - GetLocalPos(Vector3.zero).y;
            if (width > BounderW) //屏幕的宽度在Canvas上大于地图宽度
            {
                vec.x = 0;
            }
            else //小于地图的宽度
            {
                if (vec.x > 0)
                {
                    float leftLength = Abs(GetLocalPos(new Vector3(0, Screen.height / 2, 0)).x); //离左边边框的距离
                    float scaleFalfWidth = BounderW / 2 - leftLength; //离左边框的距离
                    if (scaleFalfWidth < Abs(vec.x))
                    {
                        vec.x = scaleFalfWidth;
                    }

                }
                else//判断右边
                {
                    float leftLength = Abs(GetLocalPos(new Vector3(Screen.width, Screen.height / 2, 0)).x); //离右边边框的距离
                    float scaleFalfWidth = BounderW / 2 - leftLength; //离右边框的距离
                    if (scaleFalfWidth < Abs(vec.x))
                    {
                        vec.x = -scaleFalfWidth;
                    }

                }
            }

            if (height > BounderH) //屏幕的高度在Canvas上大于地图高度
            {
                vec.y = 0;
            }
            else
            {
                if (vec.y > 0)
                {
                    float topLength = Abs(GetLocalPos(new Vector3(Screen.width / 2, 0, 0)).y); //离上边边框的距离
                    float scaleFalfHeight = BounderH / 2 - topLength; //离上边边框的距离
                    if (scaleFalfHeight < Abs(vec.y))
                    {
                        vec.y = scaleFalfHeight;
                    }

                }
                else//判断下边
                {
                    float topLength = Abs(GetLocalPos(new Vector3(Screen.width/2, Screen.height, 0)).y); //离下边边框的距离
                    float scaleFalfHeight = BounderH / 2 - topLength; //离下边框的距离
                    if (scaleFalfHeight < Abs(vec.y))
                    {
                        vec.y = -scaleFalfHeight;
                    }
                }
            }
            return vec;
        }

        /// <summary>
        /// Slides Bg by the offset over 0.5 s, then zooms it to double scale over 0.5 s; only after
        /// both tweens finish does it jump to the world map and close.
        /// </summary>
        private void MoveMap(Vector3 offsetVec)  //根据地图的比例调整移动速度
        {
            Bg.GetComponent<RectTransform>().transform.DOLocalMove((offsetVec + Bg.GetComponent<RectTransform>().localPosition), 0.5f).OnComplete(        //停止后的转化情况，根据地图的比例调整左右移动时候缩放物体的大小
                    () =>
                    {
                        ScreenCenterPointInCanvas = GetLocalPos(new Vector3(Screen.width / 2, Screen.height / 2, 0));
                        Bg.GetComponent<RectTransform>().transform.DOScale(Vector3.one * 2, 0.5f).OnComplete(
                        () =>
                        {
                            GoToBigMap();
                            Close(WindowAni.CloseAniNone);
                        });//跳转到大地图
                    });
        }
        /// <summary>
        /// Caps each axis to plus or minus LeftLength or UpLength, and to zero when that limit is
        /// not positive; e.g. LeftLength 100 turns an x of 250 into 100 and −250 into −100.
        /// </summary>
        private Vector3 CheckCenterOffSet(Vector3 centerOffSet)
        {
            if (centerOffSet.x > LeftLength)
            {
                centerOffSet.x = LeftLength <= 0 ? 0 : LeftLength;
            }
            if (centerOffSet.x < -LeftLength)
            {
                centerOffSet.x = -LeftLength >= 0 ? 0 : -LeftLength;
            }
            if (centerOffSet.y > UpLength)
            {
                centerOffSet.y = UpLength <= 0 ? 0 : UpLength;
            }

            if (centerOffSet.y < -UpLength) 
            {
                centerOffSet.y = -UpLength >= 0 ? 0 : -UpLength;
            }

            return centerOffSet;
        }

      

        private void OnCenterCityBtnClick()
        {
            // Marks the click as a button click first so the release that follows in Update is
            // ignored, then moves to tile (750,750) with the centre-city flag.
            OnOtherRectClick();
            CheckAndMove(MapPosToCanVaspos(WorldMapHelper.GetPositionByCoord(new TilePoint(750,750))),true);
        }

        private void OnMyCityBtnClick()
        {
            // Same path as the centre-city button but for the player's own tile, with the
            // converted tile position used for the mark.
            OnOtherRectClick();
            CheckAndMove(MapPosToCanVaspos(WorldMapHelper.GetPositionByCoord(ModelView.PlayerTilePoint)),false, true);
        }

    }
}
