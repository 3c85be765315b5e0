/*
 * Shows one building's details in a window: a 3D model rendered by a dedicated camera into a
 * RenderTexture on a RawImage, three tabs (detail text, outbuildings, upgrade preview), and a
 * scrolling list of unlock and buff rows for a chosen level. Refresh reads the bound building,
 * decides which tabs may be shown and then calls BoxSwitch. BoxSwitch syncs the tabs and boxes and
 * then rebuilds the level text, the rows and the model, and posts a model event. Pre and Next move
 * _currentlevel between 1 and the max level, so other levels' models and rows can be previewed
 * without changing the building. OnEnable must run before any model is built, because CreatModel
 * offsets the camera from the position captured there.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.ModelView.Building;
using Assets.CustomAssets.Scripts.View.Components;
using Assets.CustomAssets.Scripts.View.Ui.BuildingListView;
using CustomAssets.Scripts.ModelView.Ui.BuildingListView;
using System.Collections.Generic;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.BuildingListView
{
    public class BuildingDetailView : Window<BuildingDetailModelView>
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Button PreBtn;
        [SerializeField] protected Button NextBtn;

        [SerializeField] protected CustomAssets.Scripts.View.Components.CodToggle AncillaryTog;
        [SerializeField] protected CustomAssets.Scripts.View.Components.CodToggle DetailTog;
        [SerializeField] protected CustomAssets.Scripts.View.Components.CodToggle UpgradeTog;


        [SerializeField] protected BuildingDetailAncillaryBox AncillaryBox;
        [SerializeField] protected BuildingDetailDetailBox DetailBox;
        [SerializeField] protected BuildingDetailUpgradeBox UpgradeBox;

        [SerializeField] protected Text NameTxt;
        [SerializeField] protected Text LevelTxt;
        [SerializeField] protected Text NextLevelTxt;

        [SerializeField]
        protected ScrollRect Scroll;

        [SerializeField]
        protected BuildingLevelUpBuffRectModelView BuildingLevelUpBuffRectPrefab;

        [SerializeField] protected RawImage Rawimage;

        [SerializeField] protected Camera Rawcamera;
    
        [SerializeField] protected Transform ModelRoot;

        [SerializeField] protected GameObject LevelInfoRoot;
        [SerializeField] protected Text CurLevelText;
        [SerializeField] protected Text NextLevelText;
        [SerializeField] protected GameObject GridRoot;


        /// <summary>
        /// This view owns the texture: InitHeroDisplayCamera creates it, and it is released on
        /// disable and before each re-creation.
        /// </summary>
        private RenderTexture _heroDisplayRenderTexture;
        /// <summary>
        /// Current model instance under ModelRoot; CreatModel destroys it before loading the next
        /// one.
        /// </summary>
        private GameObject _model;

        /// <summary>
        /// The level whose model, rows and text are shown; Pre/Next move it away from the
        /// building's real level, and BoxSwitch sets it back to the real level whenever the Upgrade
        /// tab is on.
        /// </summary>
        private int _currentlevel;
        private int _maxlevel;
        /// <summary>
        /// Camera local position taken on enable; CreatModel offsets from it, and OnDisable puts
        /// the camera back so the next enable captures the same base.
        /// </summary>
        private Vector3 _cameraInitPosition;

        /// <summary>
        /// Rows spawned under Scroll.content are kept here so each refresh can destroy the previous
        /// rows before adding new ones.
        /// </summary>
        private readonly List<BuildingLevelUpBuffRectModelView> _buildingBuffRectList = new List<BuildingLevelUpBuffRectModelView>();
        private readonly List<BuildingLevelUpBuffRectModelView> _buildingUnlockRectList = new List<BuildingLevelUpBuffRectModelView>();
        protected void OnEnable()
        {
            // Runs first so the render texture and the camera's base position exist before any
            // refresh places a model.
            InitHeroDisplayCamera();
            BackBtn.onClick.AddListener(OnBackClick);
            PreBtn.onClick.AddListener(OnPreClick);
            NextBtn.onClick.AddListener(OnNextClick);

            AncillaryTog.onValueChanged += OnAncillarySelect;
            UpgradeTog.onValueChanged += OnUpgradeSelect;
            DetailTog.onValueChanged += OnDetailSelect;
        
            // Accessed through the type, so this is a static event that any upgrade box can raise;
            // it is removed in OnDisable, so only an enabled window responds.
            BuildingDetailUpgradeBox.JumpAction += JumpAction;

        }
        protected void OnDisable()
        {
            ReleaseHeroDisplayRenderTexture();
            // Restoring the position here means the next InitHeroDisplayCamera captures the
            // unshifted base, not a position CreatModel has already moved.
            Rawcamera.transform.localPosition = _cameraInitPosition;
            BackBtn.onClick.RemoveListener(OnBackClick);
            PreBtn.onClick.RemoveListener(OnPreClick);
            NextBtn.onClick.RemoveListener(OnNextClick);
            AncillaryTog.onValueChanged -= OnAncillarySelect;
            UpgradeTog.onValueChanged -= OnUpgradeSelect;
            DetailTog.onValueChanged -= OnDetailSelect;

            BuildingDetailUpgradeBox.JumpAction -= JumpAction;
        }



        protected override void Refresh(object dataChangedInfos = null)
        {
            // The Upgrade tab shows only below max level, and the Ancillary tab only when the
            // building has outbuildings.
            UpgradeTog.gameObject.SetActive(ModelView.Data.Level < ModelView.Data.GdsBuildingBasic.MaxLevel);
            AncillaryTog.gameObject.SetActive(ModelView.Data.GdsBuildingBasic.Outbuildings.Count>0);
            LevelTxt.text = LangUtil.GetString("UI_City_Text_Lv_Building", ModelView.Data.Level.ToString());
            _maxlevel = ModelView.Data.GdsBuildingBasic.MaxLevel;
            // Discards any level browsed with Pre/Next and goes back to the building's real level.
            _currentlevel = ModelView.Data.Level;
            if (ModelView.Data.Level >= _maxlevel)
            {
                NextLevelTxt.text = "Max Level!";
            }
            else
            {
                NextLevelTxt.text = LangUtil.GetString("UI_City_Text_Lv_Building", (ModelView.Data.Level + 1).ToString());
            }

            NameTxt.text = LangUtil.GetString(ModelView.Data.GdsBuildingBasic.Name);
            // The Upgrade tab is hidden at max level, so a window left on it falls back to Detail;
            // a level 10 building of max 10 opened on Upgrade shows Detail.
            if (ModelView.Data.Level >= _maxlevel && ModelView.CurrentType == BuildingDetailType.Upgrade)
            {
                ModelView.CurrentType = BuildingDetailType.Detail;
            }
            BoxSwitch();
        }
        private void InitHeroDisplayCamera()
        {
            ReleaseHeroDisplayRenderTexture();

            // Sized in whole pixels to the RawImage rect, with fractions truncated, and given a
            // 24-bit depth buffer for rendering the model.
            _heroDisplayRenderTexture = new RenderTexture((int)Rawimage.rectTransform.rect.width,
                (int)Rawimage.rectTransform.rect.height, 24);
            Rawcamera.targetTexture = _heroDisplayRenderTexture;
            Rawimage.texture = _heroDisplayRenderTexture;
            Rawcamera.enabled = true;
            RefreshPreNextButton();
            _cameraInitPosition = Rawcamera.transform.localPosition;
        }
        private void ReleaseHeroDisplayRenderTexture()
        {
            if (_heroDisplayRenderTexture != null)
            {
                // Release frees the GPU memory and Destroy removes the object; setting the field
                // to null makes a second call do nothing.
                _heroDisplayRenderTexture.Release();
                Destroy(_heroDisplayRenderTexture);
                _heroDisplayRenderTexture = null;
            }
        }

        /// <summary>
        /// Switches the window to another building in place, keeping the current tab where it is
        /// still shown.
        /// </summary>
        private void JumpAction(BuildingBaseModelView obj)
        {
            ModelView.Data = obj;
            Refresh();
        }

        private void OnAncillarySelect(bool value)
        {
            // The bool is not read; each call selects this tab.
            ModelView.CurrentType=BuildingDetailType.SubBuild;
            BoxSwitch();
        }
        private void OnUpgradeSelect(bool value)
        {
            ModelView.CurrentType = BuildingDetailType.Upgrade;
            BoxSwitch();
        }
        private void OnDetailSelect(bool value)
        {
            ModelView.CurrentType = BuildingDetailType.Detail;
            BoxSwitch();
        }

        private void BoxSwitch()
        {
            // Exactly one toggle and one box end up on, matching CurrentType, and only the visible
            // box is filled with data.
            AncillaryTog.IsOn = ModelView.CurrentType == BuildingDetailType.SubBuild;
            UpgradeTog.IsOn = ModelView.CurrentType == BuildingDetailType.Upgrade;
            DetailTog.IsOn =  ModelView.CurrentType == BuildingDetailType.Detail;


            DetailBox.gameObject.SetActive(ModelView.CurrentType == BuildingDetailType.Detail);
            UpgradeBox.gameObject.SetActive(ModelView.CurrentType == BuildingDetailType.Upgrade);
            AncillaryBox.gameObject.SetActive(ModelView.CurrentType == BuildingDetailType.SubBuild);


            switch (ModelView.CurrentType)
            {
                case BuildingDetailType.Detail:
                    DetailBox.SetData(LangUtil.GetString(ModelView.Data.GdsBuildingBasic.Descript));
                    break;
                case BuildingDetailType.SubBuild:
                    AncillaryBox.SetData(ModelView.Data);
                    break;
                case BuildingDetailType.Upgrade:
                    UpgradeBox.SetData(ModelView.Data);
                    break;
                default:
                    break;
            }
            if (UpgradeTog.IsOn)
            {
                // In Upgrade view the preview always starts from the real level, since Pre/Next
                // are hidden there and the rows compare this level with the next.
                _currentlevel = ModelView.Data.Level;
            }
            RefreshPreNextButton();
            RefreshLevelUpRect();
            RefreshLevelText();

            // The model and event come after the level is settled, so both match _currentlevel.
            CreatModel(ModelView.Data.BuildingTypeId, _currentlevel);

            var temp=GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(ModelView.Data.GdsBuildingBasic.TypeId, _currentlevel);
            // Sends the level row's model name and the RawImage with CreateModelEvent.
            Utility.SafePostEvent(ViewEventHelper.CreateModelEvent, temp.Model, Rawimage);
        }


        private void OnNextClick()
        {
            // Clamped to _maxlevel: from level 9 of 10 one click gives 10, and further clicks stay
            // at 10 but still rebuild the model.
            _currentlevel++;
            if (_currentlevel>_maxlevel)
            {
                _currentlevel = _maxlevel;
            }


            CreatModel(ModelView.Data.GdsBuildingBasic.TypeId, _currentlevel);
            var temp = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(ModelView.Data.GdsBuildingBasic.TypeId, _currentlevel);
            Utility.SafePostEvent(ViewEventHelper.CreateModelEvent, temp.Model, Rawimage);

            RefreshLevelUpRect();
            RefreshLevelText();
        }
        private void OnPreClick()
        {
            // Clamped at 1, the lowest level that can be browsed.
            _currentlevel--;
            if (_currentlevel < 1)
            {
                _currentlevel = 1;
            }

            CreatModel(ModelView.Data.GdsBuildingBasic.TypeId, _currentlevel);
            var temp = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(ModelView.Data.GdsBuildingBasic.TypeId, _currentlevel);
            Utility.SafePostEvent(ViewEventHelper.CreateModelEvent, temp.Model, Rawimage);

            RefreshLevelUpRect();
            RefreshLevelText();
        }
        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        private void CreatModel(int id, int level)
        {
            // Unity defers Destroy to the end of the frame, so the old and new models briefly
            // coexist.
            if (_model!=null)
            {
                Destroy(_model);
            }

            BuildingLevel temp = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(id, level);
            // The camera rises by Width and moves back by 1.4 times Height from its base, so
            // larger footprints are framed from further away; Width 3 and Height 2 give base + (0,
            // 3, -2.8).
            Rawcamera.transform.localPosition = new Vector3(_cameraInitPosition.x, _cameraInitPosition.y + ModelView.Data.Width, _cameraInitPosition.z - 1.4f * ModelView.Data.Height);
            // The prefab path prefix depends on VersionBranch.IsFuture, and the level row's Model
            // name completes the path.
            Transform model = Utility.AddChildAsLastSibling(Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Transform>((CustomAssets.Scripts.Foundation.VersionBranch.VersionBranch.IsFuture ? "FuturePrefab/Prefabs/Buildings/BuildingModel/" : "Prefabs/Buildings/BuildingModel/")+temp.Model), ModelRoot);
            _model = model.gameObject;
            // Shifting by half the footprint centres the model on ModelRoot; Width 3 and Height 2
            // give (-1.5, 0, -1).
            _model.transform.localPosition = new Vector3(-ModelView.Data.Width/2f,0, -ModelView.Data.Height / 2f);
            // Moves the whole model hierarchy onto the UI layer.
            _model.transform.ChangeLayersRecursively("UI");
            RefreshGridRoot();
        }
        private void RefreshLevelUpRect()
        {
            // Unlock rows are added first, so they sit above the buff rows in Scroll.content.
            RefreshUnlockRectPrefab();
            RefreshBuffRectPrefab();
        }
        private void RefreshBuffRectPrefab()
        {
            foreach (var item in _buildingBuffRectList)
            {
                Destroy(item.gameObject);
            }

            _buildingBuffRectList.Clear();

            if (UpgradeTog.IsOn)
            {
                BuildingLevel curBuilingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(
                 ModelView.Data.BuildingTypeId,  _currentlevel);

                // Refresh hides Upgrade at max level and BoxSwitch resets _currentlevel to the
                // real level, so _currentlevel+1 here does not pass MaxLevel.
                BuildingLevel nextBuilingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(
                    ModelView.Data.BuildingTypeId, _currentlevel+1);

                if (string.IsNullOrEmpty(curBuilingLevel.Buff) || string.IsNullOrEmpty(nextBuilingLevel.Buff))
                {
                    return;
                }
                // Buff strings are '|'-separated entries of two ';'-separated ints: the first goes
                // to SetBuffData as curRew, and the second is the buff value.
                var curBuffInfoList = curBuilingLevel.Buff.Split('|');
                var nextBuffInfoList= nextBuilingLevel.Buff.Split('|');
                // The next level's entries are read at the same index i, so its string must have
                // at least as many entries; int.Parse throws on any non-integer part.
                for (int i = 0; i < curBuffInfoList.Length; i++)
                {
                    var curInfo = curBuffInfoList[i].Split(';');
                    int curRew = int.Parse(curInfo[0]);
                    int curBuffvalue = int.Parse(curInfo[1]);

                    var nextInfo = nextBuffInfoList[i].Split(';');
                    int nextReward= int.Parse(nextInfo[0]);
                    int nextBuffValue = int.Parse(nextInfo[1]);
                    // Entries that are zero at both levels are skipped; current "5;0|7;10" with
                    // next "5;0|7;15" gives one row, at index 1, showing 10 to 15.
                    if (curBuffvalue==0&& nextBuffValue==0)
                    {
                        continue;
                    }

                    BuildingLevelUpBuffRectModelView rect = Utility.AddChildAsLastSibling(BuildingLevelUpBuffRectPrefab, Scroll.content);

                    rect.SetBuffData(i, curRew, curBuffvalue, nextBuffValue);

                    _buildingBuffRectList.Add(rect);
                }
            }
            else
            {
                BuildingLevel curBuilingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(
                   ModelView.Data.BuildingTypeId, _currentlevel);
                if (string.IsNullOrEmpty(curBuilingLevel.Buff))
                {
                    return;
                }
                var curBuffInfoList = curBuilingLevel.Buff.Split('|');
                for (int i = 0; i < curBuffInfoList.Length; i++)
                {
                    var curInfo = curBuffInfoList[i].Split(';');

                    int curRew = int.Parse(curInfo[0]);
                    int curBuffvalue = int.Parse(curInfo[1]);
                    if (curBuffvalue == 0 )
                    {
                        continue;
                    }

                    BuildingLevelUpBuffRectModelView rect = Utility.AddChildAsLastSibling(BuildingLevelUpBuffRectPrefab, Scroll.content);
                    // Outside Upgrade view the current value is passed as both values, so the row
                    // shows no change.
                    rect.SetBuffData(i, curRew, curBuffvalue,  curBuffvalue);

                    _buildingBuffRectList.Add(rect);
                }
            }

            
        }
        private void RefreshUnlockRectPrefab()
        {
            foreach (var item in _buildingUnlockRectList)
            {
                Destroy(item.gameObject);
            }

            _buildingUnlockRectList.Clear();
            BuildingLevel curBuilingLevel = GdsManager.Instance.GetGds<GdsBuildingLevel>().GetItemById(
               ModelView.Data.BuildingTypeId, _currentlevel);

            // An empty id list or UnlockType 0 means this level unlocks nothing, so no unlock rows
            // are added.
            if (string.IsNullOrEmpty(curBuilingLevel.UnlockIds)||curBuilingLevel.UnlockType==0)
            {
                return;
            }

            // Entries are "id;level" pairs separated by '|'; an entry without a ';' is skipped.
            string[] unlockList = curBuilingLevel.UnlockIds.Split('|');

            foreach (var item in unlockList)
            {
                var info = item.Split(';');

                if (info.Length>1)
                {
                    int unlockId = int.Parse(info[0]);
                    int unlockLv=int.Parse(info[1]);   
                    BuildingLevelUpBuffRectModelView rect = Utility.AddChildAsLastSibling(BuildingLevelUpBuffRectPrefab, Scroll.content);
                    rect.SetUnlockData(curBuilingLevel.UnlockType, unlockId, unlockLv);

                    _buildingUnlockRectList.Add(rect);
                }
            }
          
        }

        private void RefreshPreNextButton()
        {
            // Pre/Next are hidden in Upgrade view, which always compares the real level with the
            // next one.
            PreBtn.gameObject.SetActive(!UpgradeTog.IsOn);
            NextBtn.gameObject.SetActive(!UpgradeTog.IsOn);
        }

        private void RefreshLevelText()
        {
            // Upgrade view shows current and next level in LevelInfoRoot, while other tabs show
            // one level in LevelTxt, replacing the text Refresh set; at _currentlevel 4 of max 5
            // the two fields read 4 and 5, and at 5 the second reads "Max Level".
            if (UpgradeTog.IsOn)
            {
                LevelInfoRoot.SetActive(true);
                LevelTxt.gameObject.SetActive(false);
                CurLevelText.text = LangUtil.GetString("UI_City_Text_Lv", _currentlevel.ToString());
                if (_currentlevel >= ModelView.Data.GdsBuildingBasic.MaxLevel)
                {
                    NextLevelText.text = "Max Level";
                }
                else
                {
                    NextLevelText.text = LangUtil.GetString("UI_City_Text_Lv", (_currentlevel + 1).ToString());
                }
            }
            else
            {
                LevelInfoRoot.SetActive(false);
                LevelTxt.gameObject.SetActive(true);
                LevelTxt.text = LangUtil.GetString("UI_City_Text_Lv", _currentlevel.ToString());
            }

        }

        private void RefreshGridRoot()
        {
            // The grid is one cell larger than the footprint in each direction, with the texture
            // tiled once per footprint cell: Width 3 and Height 2 give scale (4, 3, 0) and tiling
            // (3, 2).
            GridRoot.transform.localScale = new Vector3(ModelView.Data.Width + 1, ModelView.Data.Height + 1, 0);
            GridRoot.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(ModelView.Data.Width, ModelView.Data.Height));
        }
    }

}
