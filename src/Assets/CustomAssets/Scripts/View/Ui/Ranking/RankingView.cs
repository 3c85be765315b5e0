/*
 * Runs the leaderboard window. It requests a ranking type from the server, caches each response in
 * the ModelView, and builds one RankingCell per entry. The selected entry's hero is shown as a
 * model rendered into a RawImage. Tab toggles switch between the total-force, star and
 * top-three-hero lists, reusing a cached list when it has entries. A cell click, or the automatic
 * selection of the first entry after each rebuild, arrives through RankingCell.OnClickRankCell and
 * drives UpdateHeroData. On the top-three list the page buttons step _currentIndex through the
 * selected entry's heroes.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.ModelView.Ui.Ranking;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using System.Collections.Generic;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Ranking
{
    public class RankingView : Window<RankingModelView>
    {
        [SerializeField] protected Button BackButton;
        [SerializeField] protected Toggle ForceToggle;
        [SerializeField] protected Toggle StarToggle;
        [SerializeField] protected Toggle TopToggle;
        [SerializeField] protected Transform ScrollContent;
        [SerializeField] protected RankingCell RankCellPrefab;

        [SerializeField] protected Text HeroName;
        [SerializeField] protected Text HeroForce;
        [SerializeField] protected Image HeroIcon;

        [SerializeField] protected Text MyRankText;
        [SerializeField] protected Text MyForceText;
        [SerializeField] protected Text MyNameText;

        [SerializeField] protected Button LeftPageBtn;
        [SerializeField] protected Button RightPageBtn;

        /// <summary>
        /// The hero model is parented under HeroModelSlot and drawn by HeroModelCamera into
        /// HeroDisplayRenderTexture, which HeroDisplayImg shows in the UI.
        /// </summary>
        [SerializeField, Space(50)] protected Transform HeroModelSlot;
        [SerializeField] protected RawImage HeroDisplayImg;
        [SerializeField] protected Camera HeroModelCamera;
        /// <summary>
        /// Owned by this view: created in InitHeroDisplayCamera and freed by
        /// ReleaseHeroDisplayRenderTexture.
        /// </summary>
        RenderTexture HeroDisplayRenderTexture;

        [SerializeField] protected Text RankContentText;
        [SerializeField] protected StarGroup Stars;
        [SerializeField] protected ScrollRect Scroll;
        [SerializeField] protected Toggle[] Pages;
        [SerializeField] protected GameObject PageComp;
        [SerializeField] protected GameObject MoveFlag;
        [SerializeField] protected RectTransform Tran;

        /// <summary>
        /// Index into the selected entry's RankingHeroProtoInfo list. Only RankingTopThreeHeroForce
        /// reads it, and each new selection resets it to 0.
        /// </summary>
        int _currentIndex;
        /// <summary>
        /// Decides which cached list UpdateCell shows and whether paging applies; set in Init,
        /// OnForceClick and OnTopClick.
        /// </summary>
        RankingType _currentType;
        
        protected override void Refresh(object dataChangedInfos = null)
        {
        }

        protected void OnEnable()
        {
            BackButton.onClick.AddListener(OnBackClick);
            ForceToggle.onValueChanged.AddListener(OnForceClick);
            StarToggle.onValueChanged.AddListener(OnStarClick);
            TopToggle.onValueChanged.AddListener(OnTopClick);
            LeftPageBtn.onClick.AddListener(OnClickLeftPage);
            RightPageBtn.onClick.AddListener(OnClickRightPage);

            Scroll.onValueChanged.AddListener(ScrollChange);

            // The delegate is static, so this subscription must be undone in OnDisable or the
            // static field keeps calling a disabled view.
            RankingCell.OnClickRankCell += OnSelectCell;
        }

        void ScrollChange(Vector2 arg0)
        {
            List<RankingProtoInfo> info = ModelView.ForceList;
            bool active = false;
            if (info.Count>0)
            {
                // For example, 10 entries give 990, so the flag can show only if that exceeds
                // Tran's height. It also needs the scroll not to be at the bottom (normalized y
                // above 0). The count always comes from ForceList, whatever tab is on.
                active = info.Count * 99 > Tran.rect.height;
            }
            MoveFlag.SetActive(arg0.y > 0 && active);
        }

        protected void OnDisable()
        {
            BackButton.onClick.RemoveListener(OnBackClick);
            ForceToggle.onValueChanged.RemoveListener(OnForceClick);
            StarToggle.onValueChanged.RemoveListener(OnStarClick);
            TopToggle.onValueChanged.RemoveListener(OnTopClick);
            LeftPageBtn.onClick.RemoveListener(OnClickLeftPage);
            RightPageBtn.onClick.RemoveListener(OnClickRightPage);
            Scroll.onValueChanged.RemoveListener(ScrollChange);
            RankingCell.OnClickRankCell -= OnSelectCell;
        }

        void OnClickRightPage()
        {
            _currentIndex++;
            // Clamps at the last hero. For example, with 3 heroes at index 2, a click makes 3 and
            // is pulled back to 2. With no selection nothing is clamped, and UpdateHeroData clears
            // the hero panel.
            if (ModelView.SelectRankInfo != null && _currentIndex >= ModelView.SelectRankInfo.RankingHeroProtoInfo.Count)
            {
                _currentIndex = ModelView.SelectRankInfo.RankingHeroProtoInfo.Count - 1;
            }

            UpdateHeroData();

        }

        void OnClickLeftPage()
        {
            // Clamps at the first hero, so repeated left clicks stay at 0.
            _currentIndex--;
            if (_currentIndex < 0)
            {
                _currentIndex = 0;
            }

            UpdateHeroData();
        }

        /// <summary>
        /// Reached on every cell click and on the first-entry broadcast from UpdateCell. The
        /// selection is stored in the ModelView so the page buttons work on it, and paging restarts
        /// at the first hero.
        /// </summary>
        private void OnSelectCell(RankingProtoInfo obj)
        {
            ModelView.SelectRankInfo = obj;
            _currentIndex = 0;
            UpdateHeroData();

        }

        void UpdateHeroData()
        {
            if (ModelView.SelectRankInfo != null && ModelView.SelectRankInfo.RankingHeroProtoInfo.Count>0)
            {
                // Other ranking types always show the first hero; only the top-three type pages
                // through the list with _currentIndex.
                RankingHeroProtoInfo hero = ModelView.SelectRankInfo.RankingHeroProtoInfo[0];
                if (_currentType == RankingType.RankingTopThreeHeroForce)
                {
                    hero = ModelView.SelectRankInfo.RankingHeroProtoInfo[_currentIndex];
                }
                var item = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(hero.HeroConfigId);
                // If the hero config id is not found, the model, name and star maximum keep their
                // previous values, while stars and force below still update.
                if (item !=null)
                {
                    UpdateHeroModel(item.ModelName);
                    HeroName.text = LangUtil.GetString(item.Name);
                    Stars.SetMax(item.StarMax);
                }
                Stars.SetStar(hero.HeroStar);
                HeroForce.text = hero.HeroForce.ToString();
                // Pages mirror the index: only Pages[_currentIndex] is on.
                for (int i = 0; i < Pages.Length; i++)
                {
                    Pages[i].isOn = _currentIndex == i;
                }
            }
            else
            {

                ClearHero();
            }
        }

        /// <summary>
        /// Resets the hero panel to placeholders (star maximum 7, no stars, force "0") and frees
        /// the hero render texture.
        /// </summary>
        void ClearHero()
        {
            HeroName.text = string.Empty;
            Stars.SetMax(7);
            Stars.SetStar(0);
            HeroForce.text = "0";
            ReleaseHeroDisplayRenderTexture();
        }

        /// <summary>
        /// Starts on the total-force list, requests it, and creates the render target the hero
        /// camera draws into.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _currentType= RankingType.RankingTotalForce;
            GetServerData(RankingType.RankingTotalForce);

            InitHeroDisplayCamera();
        }

        /// <summary>
        /// The reply comes back asynchronously to RankCall; nothing on screen changes until then.
        /// </summary>
        void GetServerData(RankingType type)
        {
            ReqRankingInfo info = new ReqRankingInfo();
            info.RankingType = type;
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqRankingInfo, info, RankCall);
        }

        void RankCall(byte[] data)
        {
            // Clear followed by AddRange replaces the cached list's contents while keeping the
            // list object the ModelView holds. A response of another type fills no cache, but
            // UpdateCell still rebuilds from the current tab's list.
            ResRankingInfo info = ResRankingInfo.Parser.ParseFrom(data);
            switch (info.RankingType)
            {
                case RankingType.RankingTotalForce:
                    ModelView.ForceList.Clear();
                    ModelView.ForceList.AddRange(info.RankingInfos);
                    ModelView.MyForceRankInfo = info.MyRank;
                    break;
                case RankingType.RankingTopThreeHeroForce:
                    ModelView.TopList.Clear();
                    ModelView.TopList.AddRange(info.RankingInfos);
                    ModelView.MyThreeTopRankInfo = info.MyRank;
                    break;
            }

            UpdateCell();

            if (info.MyRank != null)
            {
                // Ranks 1 to 200 show as the number; 0 or anything above 200 shows the UI_Rank_OOR
                // string. For example, 57 gives "57", while 350 gives that string.
                string path= info.MyRank.Rank <= 200 && info.MyRank.Rank != 0
                    ? info.MyRank.Rank.ToString()
                    : LangUtil.GetString("UI_Rank_OOR");
                
                MyRankText.text = LangUtil.GetString("UI_Rank_MyRank", path);
                MyForceText.text = info.MyRank.Score.ToString();
                MyNameText.text = info.MyRank.Name;
            }
        }

        void UpdateCell()
        {
            ReleaseHeroDisplayRenderTexture();
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            for (int i = 0; i < ScrollContent.transform.childCount; i++)
            {
                Destroy(ScrollContent.transform.GetChild(i).gameObject);
            }

            List<RankingProtoInfo> info = ModelView.ForceList;
            if (_currentType == RankingType.RankingTopThreeHeroForce)
            {
                info = ModelView.TopList;
            }

            // The model display is shown only when the current list has entries.
            HeroDisplayImg.gameObject.SetActive(info.Count > 0);

            for (int i = 0; i < info.Count; i++)
            {

                RankingCell cell = Utility.AddChildAsLastSibling(RankCellPrefab, ScrollContent);
                cell.SetData(info[i]);
                if (i == 0)
                {
                    // Broadcasting the first entry selects it: the cells update their markers and
                    // this view's OnSelectCell loads its hero.
                    Utility.SafePostEvent(RankingCell.OnClickRankCell, info[i]);

                }
            }

            if (info.Count <= 0)
            {
                ClearHero();
            }

            // Returns the content to its start position so a rebuilt list is not shown mid-scroll.
            ScrollContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }

        void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        void OnForceClick(bool arg0)
        {
            EDebug.Log("OnForceClick arg0=" + arg0);
            // A toggle also fires with false when it is switched off, so only the call that turns
            // it on does work. The cached list is reused when it has entries; otherwise it is
            // requested and RankCall fills the "my rank" row later.
            if (arg0)
            {
                RankContentText.text = LangUtil.GetString("UI_Rank_Power");
                _currentType = RankingType.RankingTotalForce;
                if (ModelView.ForceList.Count <= 0)
                {
                    GetServerData(RankingType.RankingTotalForce);
                }
                else
                {
                    UpdateCell();

                    if (ModelView.MyForceRankInfo != null)
                    {
                        string path = ModelView.MyForceRankInfo.Rank <= 200 && ModelView.MyForceRankInfo.Rank != 0
                            ? ModelView.MyForceRankInfo.Rank.ToString()
                            : LangUtil.GetString("UI_Rank_OOR");
                        MyRankText.text = LangUtil.GetString("UI_Rank_MyRank", path);
                        MyForceText.text = ModelView.MyForceRankInfo.Score.ToString();
                        MyNameText.text = ModelView.MyForceRankInfo.Name;
                    }
                }

            }
        }

        void OnStarClick(bool arg0)
        {
            EDebug.Log("OnStarClick arg0=" + arg0);
            // When StarList has entries, the cells are rebuilt and the "my rank" row is filled
            // from MyStarRankInfo; _currentType is left unchanged here.
            if (arg0)
            {
                RankContentText.text = LangUtil.GetString("UI_Rank_Star");
                if (ModelView.StarList.Count <= 0)
                {
                }
                else
                {
                    UpdateCell();
                    if (ModelView.MyStarRankInfo != null)
                    {
                        string path = ModelView.MyStarRankInfo.Rank <= 200 && ModelView.MyStarRankInfo.Rank != 0
                            ? ModelView.MyStarRankInfo.Rank.ToString()
                            : LangUtil.GetString("UI_Rank_OOR");

                        MyRankText.text = LangUtil.GetString("UI_Rank_MyRank", path);
                        MyForceText.text = ModelView.MyStarRankInfo.Score.ToString();
                        MyNameText.text = ModelView.MyStarRankInfo.Name;
                    }
                }

            }
        }

        void OnTopClick(bool arg0)
        {
            EDebug.Log("OnTopClick arg0=" + arg0);
            if (arg0)
            {
                RankContentText.text = LangUtil.GetString("UI_Rank_Power");
                _currentType = RankingType.RankingTopThreeHeroForce;

                if (ModelView.TopList.Count <= 0)
                {
                    GetServerData(RankingType.RankingTopThreeHeroForce);
                }
                else
                {
                    UpdateCell();
                    if (ModelView.MyThreeTopRankInfo != null)
                    {
                        string path = ModelView.MyThreeTopRankInfo.Rank <= 200 && ModelView.MyThreeTopRankInfo.Rank != 0
                            ? ModelView.MyThreeTopRankInfo.Rank.ToString()
                            : LangUtil.GetString("UI_Rank_OOR");

                        MyRankText.text = LangUtil.GetString("UI_Rank_MyRank", path);
                        MyForceText.text = ModelView.MyThreeTopRankInfo.Score.ToString();
                        MyNameText.text = ModelView.MyThreeTopRankInfo.Name;
                    }
                }

            }

            // Runs for both on and off, so the page controls are visible only while the top-three
            // toggle is on.
            PageComp.SetActive(arg0);
        }

        void UpdateHeroModel(string modelName)
        {
            // The slot is cleared inside the callback, so the old model stays until the load
            // finishes. A null result leaves the slot empty, and a loaded model is moved, with all
            // its children, to the UI layer.
            Coroutine coroutine = Foundation.Res.Assets.LoadAsync<GameObject>(FileUtil.GetFileFullPath(modelName), t =>
            {
                foreach (Transform child in HeroModelSlot.transform)
                {
                    Destroy(child.gameObject);
                }
                if (t != null)
                {
                    var go = Utility.AddChildGameObjectAsLastSibling(t, HeroModelSlot);
                    go.transform.ChangeLayersRecursively("UI");
                }
            });
        }

        void InitHeroDisplayCamera()
        {

            // Any earlier texture is released first so calling this again does not leave the old
            // one allocated.
            ReleaseHeroDisplayRenderTexture();

            var screenSize = Singleton<PVESceneCanvas>.Instance.ScreenSize();
            int width = (int)screenSize.x;
            int height = (int)screenSize.y;

            // The texture matches the size reported by PVESceneCanvas and has a 24-bit depth
            // buffer; SetNativeSize then makes the RawImage that many pixels.
            HeroDisplayRenderTexture = new RenderTexture(width, height, 24);

            // Attach renderTexture to camera 
            HeroModelCamera.targetTexture = HeroDisplayRenderTexture;
            HeroDisplayImg.texture = HeroDisplayRenderTexture;
            HeroDisplayImg.SetNativeSize();
            HeroModelCamera.enabled = true;
        }

        void ReleaseHeroDisplayRenderTexture()
        {
            if (HeroDisplayRenderTexture != null)
            {
                // Release frees the GPU memory, Destroy removes the object, and clearing the field
                // keeps a second call from touching it again.
                HeroDisplayRenderTexture.Release();
                Destroy(HeroDisplayRenderTexture);
                HeroDisplayRenderTexture = null;
            }
        }
    }
}
