/*
 * Lets the player enter a world map tile coordinate and jump there. When the window is enabled it
 * wires the two buttons and fills the inputs with the player's center coordinate, clamped into the
 * map bounds. The go button parses the PosX and PosY texts into a TilePoint, converts it to a
 * world position, posts WorldMapView.QuickGotoTile and closes the window; the back button only
 * closes it.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.View.World;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.CoordFindView
{
    public class CoordFindView : Window<CoordFindModelView>
    {
        [SerializeField]
        protected InputField InputX;

        [SerializeField]
        protected InputField InputY;

        [SerializeField]
        protected Button CoordGoBtn;

        [SerializeField]
        protected Button Back;

        [SerializeField]
        protected Text PosX;

        [SerializeField]
        protected Text PosY;

        /// <summary>
        /// Hold the last coordinate parsed by GoToCoordPos.
        /// </summary>
        public int x;
        public int y;

        public static Action<TilePoint> OnMoveToWorldPoint;

        protected void OnEnable()
        {
            // OnDisable removes these listeners, so re-enabling the window never stacks duplicate
            // handlers.
            this.CoordGoBtn.onClick.AddListener(this.GoToCoordPos);
            this.Back.onClick.AddListener(this.OnBackClick);
            this.InitInputText();
        }

        public void InitInputText()
        {
            this.CoordGoBtn.GetComponentInChildren<Text>().text = LangUtil.GetString("IDS_Button_Coordinate"); 

            int mapMaxWidth = NoObjSingleton<WorldMapData>.Instance.WorldMapMaxWidth;
            int mapMaxWeight = NoObjSingleton<WorldMapData>.Instance.WorldMapMaxHeight;
            int mapMinX = NoObjSingleton<WorldMapData>.Instance.WorldMapMinX;
            int mapMinY = NoObjSingleton<WorldMapData>.Instance.WorldMapMinY;
            TilePoint playerCenter = PlayerData.CenterCoord;

            // Clamps X into [mapMinX, mapMaxWidth] and Z into [mapMinY, mapMaxWeight]. For
            // example, with a maximum width of 1200, an X of 1250 is shown as 1200.
            if (playerCenter.X >= mapMaxWidth)
            {
                playerCenter.X = mapMaxWidth;
            }
            if (playerCenter.X <= mapMinX)
            {
                playerCenter.X = mapMinX;
            }
            if (playerCenter.Z >= mapMaxWeight)
            {
                playerCenter.Z = mapMaxWeight;
            }
            if (playerCenter.Z <= mapMinY)
            {
                playerCenter.Z = mapMinY;
            }
            // The Z component of the tile point goes into the Y input.
            InputX.text = playerCenter.X.ToString();
            InputY.text = playerCenter.Z.ToString();
        }

        protected void OnDisable()
        {
            this.CoordGoBtn.onClick.RemoveListener(this.GoToCoordPos);
            this.Back.onClick.RemoveListener(this.OnBackClick);
        }

        protected void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }
        
        protected void GoToCoordPos()
        {
            // If either text is empty, the jump is cancelled and the window stays open.
            if (string.IsNullOrEmpty(this.PosX.text) || string.IsNullOrEmpty(this.PosY.text))
            {
                return;
            }
            // TryParse sets its out value to 0 on failure, so a text that does not parse, such as
            // "abc", sends the jump to column 0.
            int.TryParse(PosX.text, out x);
            int.TryParse(PosY.text, out y);
            TilePoint coord = new TilePoint(x, y);
            Vector3 pos = WorldMapHelper.GetPositionByCoord(coord);
            Utility.SafePostEvent(WorldMapView.QuickGotoTile, pos, coord);
            Close(WindowAni.CloseAniNone);
        }
        protected override void Refresh(object dataChangedInfos = null)
        {

        }
    }
}
