/*
 * Shows one hero's details in a window: combat power, level, name, stars, rank, rarity, war status
 * and a 3D model drawn into a RawImage, plus two boards for info and talents that a pair of
 * toggles switch between. ShowProtoHero fills everything from ModelView.CurrentHeroData and static
 * game data. It also records the hero's position in the player's hero list, so the previous and
 * next buttons can step through that list and wrap around at both ends. While enabled, the view
 * reloads the hero when a hero update arrives and applies the hero's weapon once its model has
 * loaded. Dragging on the window spins the model, and the accumulated angle is undone when a
 * different model is shown.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.Ui.Components;
using CustomAssets.Scripts.ModelView.Ui.Hero;
using Assets.CustomAssets.Scripts.View.UiManager;
using CustomAssets.Scripts.View.Components;
using CustomAssets.Scripts.View.Ui.HeroSelect;
using CustomAssets.Scripts.View.Ui.SoldierProduction;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.UI;
using UnityEngine.EventSystems;
using ViewEventHelper = Assets.CustomAssets.Scripts.Foundation.UI.ViewEventHelper;

namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroDetailView : Assets.CustomAssets.Scripts.Foundation.ModelView.Window<HeroDetailModelView>, IDragHandler, IPointerDownHandler
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Text HeroNameTxt;
        [SerializeField] protected Text HeroPointTxt;
        [SerializeField] protected Image HeroRareImg;
        [SerializeField] protected StarGroup Stars;
        [SerializeField] protected Text LevelTxt;
        [SerializeField] protected Button LevelUpGradeBtn;
        [SerializeField] protected Text RankNameTxt;
        [SerializeField] protected Button RankUpGradeBtn;
        [SerializeField] protected CodToggle InfoTog;
        [SerializeField] protected CodToggle PvpDataTog;
        [SerializeField] protected Button PreBtn;
        [SerializeField] protected Button NextBtn;
       
        [SerializeField] protected HeroDetailInfoCard InfoBoard;
        [SerializeField] protected HeroDetailPotentialCard PvpBoard;
        [SerializeField] protected RawImage HeroDisplayImg;
        [SerializeField] protected GameObject HeroInWar;
       

        /// <summary>
        /// Renders the hero model into HeroDisplayImg; it is created on the first model shown and
        /// reused for later heroes.
        /// </summary>
        private ThreeModelToUI _modelUnit;

        /// <summary>
        /// Pointer x position from the last press or drag event, in screen pixels; each drag step
        /// measures from it.
        /// </summary>
        private float _downX;

        /// <summary>
        /// Sum of all drag rotations since the current model was loaded, in degrees, kept so the
        /// slot can be turned back to its starting angle when the model changes.
        /// </summary>
        private float _deltaTotal;

        /// <summary>
        /// Name of the model last requested; used both to skip reloading the same model and to
        /// ignore load callbacks for other models.
        /// </summary>
        private string _currentmodelname = null;
       

        /// <summary>
        /// Weapon controller of the loaded model, kept so a hero with the same model can have its
        /// weapon swapped without a reload.
        /// </summary>
        private HeroWeaponController _currentHeroWeaponController;
        /// <summary>
        /// Position of the current hero in PlayerModel.PlayerData.HeroData, set by ShowProtoHero
        /// and moved by the previous and next buttons.
        /// </summary>
        private int _index;
       

        protected override void Refresh(object dataChangedInfos = null)
        {
            ShowProtoHero();

        }
        #region 服务器通知之后的更新

        /// <summary>
        /// Replaces the shown hero with the latest copy from player data, matched by KeyId, and
        /// then redraws. If the hero is no longer in the player's list, nothing changes. Only the
        /// board that is currently active is refilled.
        /// </summary>
        private void HeroUpdate()
        {
            ProtoHero ph = PlayerModel.PlayerData.GetHeroDataByKeyId(ModelView.CurrentHeroData.KeyId);
            if (ph == null) return;
            ModelView.CurrentHeroData = ph;
            Refresh();
            if (InfoBoard.gameObject.active)
            {
                InfoBoard.SetData(ModelView.CurrentHeroData);
            }
            if (PvpBoard.gameObject.active)
            {
                PvpBoard.SetData(ModelView.CurrentHeroData);
            }
        }
        

        #endregion

        #region 武器处理
        private void OnModelLoadCompleteAction(string modelName,GameObject model)
        {
            // ModelLoadCompleteAction is static, so loads of any UI model arrive here. Comparing
            // names drops every load except the model this view asked for last, such as one for a
            // hero the user has already moved away from.
            if (modelName == _currentmodelname)
            {
                HeroWeaponController hwc = model.GetComponent<HeroWeaponController>();
                if (hwc != null)
                {
                    _currentHeroWeaponController = hwc;
                    hwc.SetHeroWeapon(ModelView.CurrentHeroData.WeaponId);
                }
            }
        }
        #endregion

        #region 英雄模型旋转
        //鼠标按下
        public void OnPointerDown(PointerEventData eventData)
        {
            // Reads Input.mousePosition rather than eventData, so the start point is the mouse
            // position in screen pixels.
            _downX = Input.mousePosition.x;

        }

        //鼠标拖动
        public void OnDrag(PointerEventData eventData)
        {
            // Converts horizontal movement to degrees at 0.3 per pixel, with the sign flipped:
            // moving 100 pixels right gives -30 degrees about the slot's own up axis. Resetting
            // _downX afterwards makes each call apply only the movement since the previous one.
            float delta = (_downX - Input.mousePosition.x)*0.3f;
            _deltaTotal += delta;
            _modelUnit.ModelSlot.Rotate(_modelUnit.ModelSlot.up, delta);
            _downX = Input.mousePosition.x;
        }
        #endregion



        #region OnEnable OnDisable
        protected void OnEnable()
        {
            // All three handlers are static events, so they are removed again in OnDisable to keep
            // a disabled view from reacting.
            SelectSoldierCard.SelectSoldierAct += SelectSoldierAct;

            ThreeModelToUI.ModelLoadCompleteAction += OnModelLoadCompleteAction;
            EventHelper.HeroUpdate += HeroUpdate;
            // On re-enable, reloads the hero from player data in case it changed while the window
            // was hidden; this is skipped before any hero has been assigned.
            if (ModelView.CurrentHeroData != null)
            {
                HeroUpdate();
            }
        }

        

        protected void OnDisable()
        {
            SelectSoldierCard.SelectSoldierAct -= SelectSoldierAct;

            ThreeModelToUI.ModelLoadCompleteAction -= OnModelLoadCompleteAction;
            EventHelper.HeroUpdate -= HeroUpdate;
            ReleaseHeroDisplayRenderTexture();
        }

        #endregion

        private void ShowProtoHero()
        {
            // The n0 format adds group separators and no decimals, so 1234567 shows as 1,234,567
            // in an English culture.
            HeroPointTxt.text = ModelView.CurrentHeroData.CombatEffectiveness.ToString("n0");
            LevelTxt.text = "Lv." + ModelView.CurrentHeroData.Level;
            HeroList list = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ModelView.CurrentHeroData.TypeId);
            HeroNameTxt.text = LangUtil.GetString(list.Name);
            Stars.SetMax(list.StarMax);
            Stars.SetStar(ModelView.CurrentHeroData.Star);
            
            // Loads the model only when its name differs from the one shown; otherwise it just
            // reapplies the weapon.
            InitHeroDisplayCamera(list.ModelName);

            Utility.SafePostEvent(ViewEventHelper.CreateModelEvent, list.ModelName, HeroDisplayImg);

            // Linear search for the current hero's KeyId. If the hero is absent, the loop ends
            // with _index equal to the list count, and the next button then wraps to 0.
            _index = 0;
            foreach (ProtoHero ph in PlayerModel.PlayerData.HeroData)
            {
                if (ph.KeyId == ModelView.CurrentHeroData.KeyId)
                {
                    break;
                }
                _index++;
            }

            if (InfoBoard.gameObject.active)
            {
                InfoBoard.SetData(ModelView.CurrentHeroData);
            }
            if (PvpBoard.gameObject.active)
            {
                PvpBoard.SetData(ModelView.CurrentHeroData);
            }

            Rank r = GdsManager.Instance.GetGds<GdsRank>().GetItemById(ModelView.CurrentHeroData.Rank);
            // Without a rank entry the method stops here, so the war marker and rarity icon keep
            // their previous values.
            if (r == null) return;
            RankNameTxt.text = LangUtil.GetString(r.Name);
            HeroInWar.SetActive(ModelView.CurrentHeroData.HeroState == HeroState.Warpath);
            HeroRareImg.sprite = CODUtil.GetSpriteByHeroRare(list.Rare);
        }

        #region 渲染图

        /// <summary>
        /// The weapon is set first, so moving between two heroes that share a model still shows the
        /// right weapon even though the early return below skips the reload.
        /// </summary>
        private void InitHeroDisplayCamera(string modelName)
        {
            if (_currentHeroWeaponController != null)
            {
                _currentHeroWeaponController.SetHeroWeapon(ModelView.CurrentHeroData.WeaponId);
            }
            if (_currentmodelname == modelName) return;
            _currentmodelname = modelName;

            if (_modelUnit == null)
            {
                _modelUnit = CommonViewUtil.CreateModelToUI(HeroDisplayImg);
            }
            // Rotating by the negative total restores the angle the slot had before any dragging;
            // after drags summing 45 degrees it turns back by -45, so each new model starts facing
            // the same way.
            _modelUnit.ModelSlot.Rotate(_modelUnit.ModelSlot.up, -_deltaTotal);
            _downX = 0f;
            _deltaTotal = 0f;
            _modelUnit.UpdateModel(modelName,UIModelType.Hero);
        }

        private void ReleaseHeroDisplayRenderTexture()
        {
            if (_modelUnit)
            {
                _modelUnit.ReleaseDisplayRenderTexture();
            }
        }
        #endregion

        void Start ()
	    {
	        BackBtn.onClick.AddListener(OnBackClick);
	        PreBtn.onClick.AddListener(OnPreClick);
	        NextBtn.onClick.AddListener(OnNextClick);
            LevelUpGradeBtn.onClick.AddListener(OnLevelUpGradeClick);
	        RankUpGradeBtn.onClick.AddListener(OnRankUpGradeClick);	        
            // Both toggles share one handler, and assignment replaces any callback set before.
            InfoTog.onValueChanged = SwitchChange;
	        PvpDataTog.onValueChanged = SwitchChange;
	        // With no heroes there is nothing to step through, so the previous and next buttons
	        // are hidden.
	        if (PlayerModel.PlayerData.HeroData.Count == 0)
	        {
	            PreBtn.gameObject.SetActive(false);
	            NextBtn.gameObject.SetActive(false);
	        }
	        else
	        {
	            PreBtn.gameObject.SetActive(true);
	            NextBtn.gameObject.SetActive(true);
	        }
	               
	    }
        
        void SelectSoldierAct(ArmyInfo info)
        {
          
        }

        private void SwitchChange(bool value)
        {
            // The handler also runs for the toggle that turns off; only the call with true acts,
            // and it then checks which toggle is on.
            if(value==false)return;
            if (InfoTog.IsOn)
            {
                InfoBoard.gameObject.SetActive(true);
                PvpBoard.gameObject.SetActive(false);
                InfoBoard.SetData(ModelView.CurrentHeroData);
            }
            else if (PvpDataTog.IsOn)
            {
                InfoBoard.gameObject.SetActive(false);
                PvpBoard.gameObject.SetActive(true);
                PvpBoard.SetData(ModelView.CurrentHeroData);
            }
        }

        private void OnBackClick()
        {
            // Lets the info board store its state before the window closes; the previous and next
            // buttons do the same before leaving the current hero.
            InfoBoard.SaveData();
            Close();
        }

        private void OnPreClick()
        {
            InfoBoard.SaveData();
            // Steps back with wraparound: from index 0 it goes to the last hero.
            _index--;
            if (_index < 0)
            {
                _index = PlayerModel.PlayerData.HeroData.Count-1;
            }
            // Assigns the neighbouring hero to the model view. Indexing needs a non-empty list,
            // and Start hides these buttons when the list is empty.
            ModelView.CurrentHeroData = PlayerModel.PlayerData.HeroData[_index];
        }

        private void OnNextClick()
        {
            InfoBoard.SaveData();
            _index++;
            if (_index >= PlayerModel.PlayerData.HeroData.Count)
            {
                _index = 0;
            }
            ModelView.CurrentHeroData = PlayerModel.PlayerData.HeroData[_index];
        }

	    private void OnRankUpGradeClick()
	    {     

            CODWindowManager.Instance.Open(UiViewEnum.HeroRisingRankView,ModelView.CurrentHeroData);         
	    }

        private void OnLevelUpGradeClick()
        {
            CODWindowManager.Instance.Open(UiViewEnum.HeroUseExpItemView, ModelView.CurrentHeroData);
        }
    }
}
