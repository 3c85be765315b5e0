/*
 * Shows a world-map monster tile's details in a window. Refresh looks up the monster's enemy-field
 * and enemy-set configuration, fills the drop list, labels and 3D model preview, and shows a
 * notice when the player's monster level is too low. Start then wires the buttons and picks the
 * main button's role from that notice, so it reads state left by Refresh. Update toggles the drop
 * list's scroll arrows every frame. The fight, back and favorite handlers leave the window; find
 * closes it only when a matching point exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using UFramework;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Assets.CustomAssets.Scripts.Model.Gds;
using UnityEngine.EventSystems;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.View.World;

namespace Assets.CustomAssets.Scripts.View.Ui.World
{
    public class MonsterInfoView : Window<MonsterInfoModelView>
    {
        [SerializeField]
        protected Text XCoord;
        [SerializeField]
        protected Text YCoord;
        [SerializeField]
        protected Text Name;
        [SerializeField]
        protected Text Desc;
        [SerializeField]
        protected Text EnergyCost;
        [SerializeField]
        protected Text Level;
        [SerializeField]
        protected Text NoAttackNotice;
        [SerializeField]
        protected GameObject NoAttackNoticeBg;
        [SerializeField]
        protected Image Icon;
        [SerializeField]
        protected ScrollRect Scroll;
        [SerializeField]
        protected ItemRect ItemPrefab;
        [SerializeField]
        protected GameObject ModelContent;

        [SerializeField]
        protected RawImage MonsterDisplayImg;
        private Components.ThreeModelToUI _modelUnit;

        [SerializeField]
        protected Button BackBtn;
        [SerializeField]
        protected Button OnLeftBtn;
        [SerializeField]
        protected Button OnRightBtn;
        [SerializeField]
        protected Button OnFightBtn;
        [SerializeField]
        protected Button OnCloseBtn;
        [SerializeField]
        protected Button OnFavoriteBtn;
        /// <summary>
        /// Enemy config from the last Refresh; OnClickCollection takes the favorite's name from it,
        /// and it starts as an empty instance rather than null.
        /// </summary>
        EnemyField EnenyData = new EnemyField();
        /// <summary>
        /// Creates the model-to-UI renderer, bound to MonsterDisplayImg, on the first call only,
        /// then swaps in the named monster model on every call, so repeated Refreshes reuse one
        /// renderer.
        /// </summary>
        void InitMonsterDisplayCamera(string modelName)
        {
            if (_modelUnit == null)
            { 
                _modelUnit = CommonViewUtil.CreateModelToUI(MonsterDisplayImg, null, string.Empty);
            }

            _modelUnit.UpdateModel(modelName, UIModelType.Monster, string.Empty);
        }

        /// <summary>
        /// Frees the preview's render texture when the window is disabled; the test skips this when
        /// no renderer has been created yet.
        /// </summary>
        protected void OnDisable()
        {
            if (_modelUnit)
            {
                _modelUnit.ReleaseDisplayRenderTexture();
            }
        }
        protected override void Refresh(object dataChangedInfos = null)
        {
            Debug.Log(PlayerModel.PlayerData.CurrentMonsterLevel);
            var data = ModelView.TilePointData;
            // Config chain: the tile's monster CfgId selects a GdsEnemyField row, whose EnemySet
            // selects the GdsEnemySet row that lists the drop ids.
            var info = GdsManager.Instance.GetGds<GdsEnemyField>().GetItemById(data.MonsterData.CfgId);
            EnenyData = info;
            var set = GdsManager.Instance.GetGds<GdsEnemySet>().GetItemById(info.EnemySet);
            // DropShow is a ';'-separated list of item ids, e.g. "101;102" yields two slots; an
            // empty entry, as from a trailing ';', makes int.Parse throw.
            var _items = set.DropShow.Split(';');
            // Clears slots from an earlier Refresh, inactive ones included; Destroy takes effect
            // at the end of the frame, so the old slots sit beside the new ones until then.
            foreach (var old in Scroll.content.GetComponentsInChildren<ItemRect>(true))
            {
                Destroy(old.gameObject);
            }
            foreach (var id in _items)
            {
                var item = Instantiate(ItemPrefab, Scroll.content, false);
                item.GetComponent<RectTransform>().sizeDelta = new Vector2(180,180);
                item.SetItemId(int.Parse(id));
                item.SetNew(false);
                item.SetNum(1);
            }

            Name.text = LangUtil.GetString(info.Name);
            Desc.text = LangUtil.GetString(info.Name);
            // Both coordinates go into this one label, with the tile's Z shown as Y.
            XCoord.text = "X:" + data.Coord.X + "  Y:" + data.Coord.Z;
            Level.text = LangUtil.GetString(info.Level.ToString());
            EnergyCost.text = LangUtil.GetString(info.EnergyCost.ToString());

            // A player whose CurrentMonsterLevel is below the monster's level gets the notice,
            // e.g. level 3 against a level 5 monster; equal levels pass. Start later reads this
            // notice to choose between attack and search.
            if (PlayerModel.PlayerData.CurrentMonsterLevel < info.Level)
            {
                NoAttackNoticeBg.gameObject.SetActive(true);
                NoAttackNotice.gameObject.SetActive(true);
                NoAttackNotice.text = LangUtil.GetString("IDS_Error_Monster_Level_Too_High",
                    PlayerModel.PlayerData.CurrentMonsterLevel.ToString());
            }
            else
            {
                NoAttackNoticeBg.gameObject.SetActive(false);
                NoAttackNotice.gameObject.SetActive(false);
            }

            InitMonsterDisplayCamera(info.Model);
           
        }
        protected void Start()
        {
            BackBtn.onClick.AddListener(OnClickBack);
            OnLeftBtn.onClick.AddListener(OnClickLeft);
            OnRightBtn.onClick.AddListener(OnClickRight);
            OnCloseBtn.onClick.AddListener(OnClickBack);
            if (OnFavoriteBtn != null)
            {
                OnFavoriteBtn.onClick.AddListener(OnClickCollection);
            }
           
            OnCloseBtn.GetComponentInChildren<Text>().text = LangUtil.GetString("UI_Button_Cancel");
            // If the level notice is showing, the main button becomes a search for a beatable
            // monster instead of an attack; the label and handler are fixed here and later
            // Refreshes do not change them.
            if (NoAttackNotice.IsActive())
            {
                OnFightBtn.GetComponentInChildren<Text>().text = LangUtil.GetString("UI_World_Button_Search");
                OnFightBtn.onClick.AddListener(OnClickFind);
            }
            else
            {
                OnFightBtn.GetComponentInChildren<Text>().text = LangUtil.GetString("UI_World_Button_Attack"); 
                OnFightBtn.onClick.AddListener(OnClickFight);
            }
           
        }
        /// <summary>
        /// Arrows appear only when at least five drop items exist. Left shows once the content has
        /// scrolled more than 20 units left; right shows while the last item's x plus the content
        /// offset exceeds 840, e.g. content at -100 with the last item at 900 gives 800, so the
        /// right arrow hides.
        /// </summary>
        void Update()
        {
            var list = Scroll.content.GetComponentsInChildren<MonsterDropItem>();
            if (list.Length < 5)
            {
                OnLeftBtn.gameObject.SetActive(false);
                OnRightBtn.gameObject.SetActive(false);

            }
            else
            {
                float x = Scroll.content.localPosition.x;
                if (x< -20)
                {
                    OnLeftBtn.gameObject.SetActive(true);
                }
                else
                {
                    OnLeftBtn.gameObject.SetActive(false);
                }

                x = list[list.Length - 1].gameObject.transform.localPosition.x + x;
                if (x > 840)
                {
                    OnRightBtn.gameObject.SetActive(true);
                }
                else
                {
                    OnRightBtn.gameObject.SetActive(false);
                }
            }
           

        }
        /// <summary>
        /// Closes every window and marks the next formation as an attack before loading the
        /// formation scene.
        /// </summary>
        void OnClickFight()
        {
            CODWindowManager.Instance.CloseAll();
            PlayerModel.PlayerData.BattleFormationType = Model.ClientSync.FormationType.Attack;
            Singleton<SceneLoadManager>.Instance.LoadScene(SceneStateEnum.PvpFormationEnter);
        }
        /// <summary>
        /// Asks the viewport data for a monster point at the player's own level; a negative X or Z
        /// is the not-found result, which shows a float tip and leaves the window open, while a hit
        /// posts GotoTile and closes.
        /// </summary>
        void OnClickFind()
        {
            WorldPointType type = WorldPointType.PointtypeMonster;
            var level = PlayerModel.PlayerData.CurrentMonsterLevel;
            var points = NoObjSingleton<ViewportData>.Instance.GetPointByWorldTypeByLevel(type, level);
            if (points.X>=0&&points.Z>=0)
            {
                FunUtil.SafePostEvent<TilePoint>(WorldMapView.GotoTile, points);
                Close(WindowAni.CloseAniNone);
            }
            else
            {
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("UI_World_Error_No_Result"));
            }
        }
        void OnClickBack()
        {
            Close(WindowAni.CloseAniNone);
        }
        /// <summary>
        /// The arrow buttons move the scroll's viewport to the first or last place among its
        /// siblings, which changes its draw order, not the scroll position.
        /// </summary>
        private void OnClickLeft()
        {
            Scroll.viewport.SetAsFirstSibling();
        }
        private void OnClickRight()
        {
            Scroll.viewport.SetAsLastSibling();
        }

        /// <summary>
        /// Builds a favorite mark for this tile and hands it to the CollectionMarkView popup before
        /// closing itself. The name defaults to "Blank" and is replaced by the localized enemy name
        /// whenever EnenyData is set; Level is filled only when the tile carries resource data,
        /// using that data's CfgId.
        /// </summary>
        void OnClickCollection()
        {
            var data = ModelView.TilePointData;
            CollectionMarkInfo info = new CollectionMarkInfo();
            info.Coord = new TileCoordinate();
            info.Coord.X = data.Coord.X;
            info.Coord.Z = data.Coord.Z;
            info.Tiletype = (int)data.Type;
            info.Name = "Blank";
            if (EnenyData != null)
            {
                info.Name = LangUtil.GetString(EnenyData.Name, null);
            }
            if (data.ResData != null)
            {
                info.Level = data.ResData.CfgId;
            }
            CODWindowManager.Instance.Open(UiViewEnum.CollectionMarkView, info, WindowLayer.Popup, WindowAni.DefaultOpen);
            Close(WindowAni.CloseAniNone);
        }
    }
}
