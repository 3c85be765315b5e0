/*
 * Fills a hero detail panel from a ProtoHero: strength, stamina and leadership, weapon stat
 * bonuses, skills, AI, the weapon slot, and a slider for how many soldiers the hero carries.
 * SetData must run before any handler, because every click and slider callback reads _ph. Slider
 * moves update the counts on screen and set _needSaveSoldier, and SaveData sends the chosen count
 * over the network only after such a change. A hero in the Warpath state has locked weapon and
 * soldier controls, and touching them shows a reminder animation that Invoke turns off after 3
 * seconds.
 */
using System.Collections;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.Ui.HeroSelect;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroDetailInfoCard : MonoBehaviour
    {
        [SerializeField] protected Text StrenthTxt;
        [SerializeField] protected Text StrenthUpTxt;
        [SerializeField] protected Text StamiaTxt;
        [SerializeField] protected Text StamiaUpTxt;
        [SerializeField] protected Text LeadTxt;
        [SerializeField] protected Text LeadUpTxt;

        [SerializeField] protected HeroSkillRect Skill1;
        [SerializeField] protected HeroSkillRect Skill2;
        [SerializeField] protected HeroSkillRect Skill3;
        [SerializeField] protected HeroAiRect Ai;

        [SerializeField] protected Image WeaponRareBg;
        [SerializeField] protected GameObject AddBtn;
        [SerializeField] protected Image WeaponImg;
        [SerializeField] protected Text WeaponNameTxt;
        [SerializeField] protected Text Qualitytext;
        [SerializeField] protected GameObject WeaponLock;
        [SerializeField] protected Animator WeaponLockReminderAnimator;
        [SerializeField] protected Button WeaponBtn;
        [SerializeField] protected GameObject[] WeaponTypeObjs;

        [SerializeField] protected GameObject SoldierLock;
        [SerializeField] protected Animator SoldierLockReminderaAnimator;
        [SerializeField] protected Slider SoldierBar;
        [SerializeField] protected Image SoldierImg;
        [SerializeField] protected Button SoldierBtn;
        [SerializeField] protected Button SoldierUpBtn;
        [SerializeField] protected Button SoldierDownBtn;
        [SerializeField] protected Text SoldierLevelTxt;
        [SerializeField] protected Text SoldierCurrentTxt;
        [SerializeField] protected Text SoldierMaxTxt;
        [SerializeField] protected Text SoldierHaveTxt;
        [SerializeField] protected HeroDetailSoldierSelectCard SoldierSelect;

        /// <summary>
        /// Every click and slider handler reads _ph, so SetData must assign it before the user can
        /// interact.
        /// </summary>
        private ProtoHero _ph;

        /// <summary>
        /// _maxSoldier is the slider cap derived from rank troops, _takeSoldier is the count the
        /// hero already carries, and _haveSoldier is the idle count of that arms type; the slider
        /// draws from _haveSoldier + _takeSoldier.
        /// </summary>
        private int _maxSoldier;
        private int _takeSoldier;
        private int _haveSoldier;

        /// <summary>
        /// Set by slider moves and cleared by SetData and RefleshSoldierData, so SaveData sends a
        /// request only after a change.
        /// </summary>
        private bool _needSaveSoldier;

        private void Start()
        {
            WeaponBtn.onClick.AddListener(OnWeaponClick);
            SoldierBtn.onClick.AddListener(OnSoldierClick);
            SoldierUpBtn.onClick.AddListener(OnSoldierUpClick);
            SoldierDownBtn.onClick.AddListener(OnSoldierDownClick);
            // In Unity, writing SoldierBar.value from code also fires this listener when the value
            // changes, so refreshes and the up/down buttons also pass through OnBarDrag(float).
            SoldierBar.onValueChanged.AddListener(OnBarDrag);
        }

        private void OnBarDrag(float value)
        {
            // For a hero in war this only shows the lock reminder, and _needSaveSoldier is left
            // unchanged, so SaveData will not send this value.
            if (_ph.HeroState == HeroState.Warpath)
            {
                SoldierLockHandle();
                return;
            }

            OnBarDrag(value, false);
            _needSaveSoldier = true;
        }

        private void OnBarDrag(float arg0, bool save)
        {
            // The float is cut to a whole count. A value above the pool is written back clamped
            // and the method returns; that write re-enters through onValueChanged, which then
            // updates the texts. For example, with have 100 and take 20, dragging to 150 becomes
            // 120 and shows have 0, while dragging to 50 shows have 70.
            int sValue = (int)arg0;
            if (sValue > _haveSoldier + _takeSoldier)
            {
                sValue = _haveSoldier + _takeSoldier;
                SoldierBar.value = sValue;
                return;
            }
            SoldierCurrentTxt.text = sValue.ToString("n0");
            SoldierHaveTxt.text = (_haveSoldier + _takeSoldier - sValue).ToString("n0");
        }

        private IEnumerator HideLockRemider(GameObject obj)
        {
            yield return new WaitForSeconds(3);
            obj.SetActive(false);
        }

        /// <summary>
        /// ResetWeaponAni and ResetSoldierAni are called by name through Invoke and CancelInvoke,
        /// so their names must match those strings.
        /// </summary>
        private void ResetWeaponAni()
        {
            WeaponLockReminderAnimator.SetBool("Show", false);
        }

        private void ResetSoldierAni()
        {
            SoldierLockReminderaAnimator.SetBool("Show", false);
        }

        private void OnWeaponClick()
        {
            if (_ph.HeroState == HeroState.Warpath)
            {
                if (WeaponLockReminderAnimator == null)
                {
                    return;
                }

                // CancelInvoke before Invoke restarts the 3-second timer on repeated clicks
                // instead of queuing several resets.
                CancelInvoke("ResetWeaponAni");
                Invoke("ResetWeaponAni", 3);
                WeaponLockReminderAnimator.SetBool("Show", true);
                return;
            }

            CODWindowManager.Instance.Open(UiViewEnum.WeaponChangeView, _ph, WindowLayer.Window, WindowAni.DefaultOpen);
        }

        private void SoldierLockHandle()
        {
            if (SoldierLockReminderaAnimator == null)
            {
                return;
            }
            CancelInvoke("ResetSoldierAni");
            Invoke("ResetSoldierAni", 3);
            SoldierLockReminderaAnimator.SetBool("Show", true);
        }

        private void OnSoldierClick()
        {
            if (_ph.HeroState == HeroState.Warpath)
            {
                SoldierLockHandle();
                return;
            }

            // Any pending slider change is sent before the soldier selection card opens for the
            // same hero.
            SaveData();
            SoldierSelect.gameObject.SetActive(true);
            SoldierSelect.SetData(_ph);
        }

        private void OnSoldierUpClick()
        {
            if (_ph.HeroState == HeroState.Warpath)
            {
                SoldierLockHandle();
                return;
            }

            // The change goes through the slider so that the clamp and text updates in OnBarDrag
            // apply; the Slider itself keeps the value between its minimum and maxValue.
            SoldierBar.value += 1;
        }

        private void OnSoldierDownClick()
        {
            if (_ph.HeroState == HeroState.Warpath)
            {
                SoldierLockHandle();
                return;
            }

            SoldierBar.value -= 1;
        }

        private void RefleshBaseData()
        {
            // The x and y of the returned vector are shown as strength and stamina.
            Vector2 vec2 = CODUtil.GetHeroDataByTypeIdAndStarAndLevel(_ph);
            StrenthTxt.text = vec2.x.ToString("n0");
            StamiaTxt.text = vec2.y.ToString("n0");

            Rank rank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(_ph.Rank);
            if (rank == null)
            {
                LeadTxt.text = "0";
            }
            else
            {
                LeadTxt.text = rank.Troops.ToString("n0");
            }
            
        }

        private void RefleshSubData()
        {
            WeaponInfo wi = PlayerModel.PlayerData.GetWeaponInfoByLongId(_ph.WeaponId);
            // A bonus row appears only when a weapon is equipped and that base stat is positive;
            // the leadership bonus row is always hidden.
            if (wi != null && wi.getWeaponBasic().Strength > 0)
            {
                StrenthUpTxt.transform.parent.gameObject.SetActive(true);
                StrenthUpTxt.text = "+" + wi.getWeaponBasic().Strength;
            }
            else
            {
                StrenthUpTxt.transform.parent.gameObject.SetActive(false);
            }

            if (wi != null && wi.getWeaponBasic().Stamina > 0)
            {
                StamiaUpTxt.transform.parent.gameObject.SetActive(true);
                StamiaUpTxt.text = "+" + wi.getWeaponBasic().Stamina;
            }
            else
            {
                StamiaUpTxt.transform.parent.gameObject.SetActive(false);
            }

            LeadUpTxt.transform.parent.gameObject.SetActive(false);
        }

        private void RefleshSkillData()
        {
            HeroList hl = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(_ph.TypeId);
            // All three slots are hidden first; then each skill the hero owns whose key matches
            // one of the hero list's three PVP skill ids turns its slot on with the skill's value,
            // and a skill matching none of them is not shown.
            Skill1.gameObject.SetActive(false);
            Skill2.gameObject.SetActive(false);
            Skill3.gameObject.SetActive(false);
            foreach (var VARIABLE in _ph.HeroSkills)
            {
                if (hl.PVPSkillId1 == VARIABLE.Key)
                {
                    Skill1.gameObject.SetActive(true);
                    Skill1.SetData(hl.PVPSkillId1, VARIABLE.Value);
                }
                else if (hl.PVPSkillId2 == VARIABLE.Key)
                {
                    Skill2.gameObject.SetActive(true);
                    Skill2.SetData(hl.PVPSkillId2, VARIABLE.Value);
                }
                else if (hl.PVPSkillId3 == VARIABLE.Key)
                {
                    Skill3.gameObject.SetActive(true);
                    Skill3.SetData(hl.PVPSkillId3, VARIABLE.Value);
                }
            }
        }

        private void RefleshAiData()
        {
            HeroList hl = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(_ph.TypeId);
            Ai.SetData(hl.HeroAIId);
        }

        private void RefleshWeaponData()
        {
            foreach (var VARIABLE in WeaponTypeObjs)
            {
                VARIABLE.SetActive(false);
            }

            HeroList hl = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(_ph.TypeId);

            foreach (var weaponType in hl.WeaponType)
            {
                // Weapon type values map to objects with an offset of 2, so type 2 turns on
                // WeaponTypeObjs[0]; all objects are hidden first so that only this hero's types
                // stay visible.
                WeaponTypeObjs[weaponType - 2].SetActive(true);
            }

            WeaponInfo wi = PlayerModel.PlayerData.GetWeaponInfoByLongId(_ph.WeaponId);
            // Cleared first so that a previous weapon's "+N" does not remain when the new weapon's
            // level is 0.
            Qualitytext.text = string.Empty;
            // With no equipped weapon the slot shows the add button and the rare-0 colour;
            // otherwise the icon, rarity background and name colour follow the weapon's current
            // quality, and a positive level adds a "+N" label in that colour.
            if (wi == null)
            {
                WeaponImg.gameObject.SetActive(false);
                WeaponRareBg.gameObject.SetActive(false);
                WeaponNameTxt.text = "No Gun";
                WeaponNameTxt.color = CODUtil.GetColorByRare(0);
                AddBtn.SetActive(true);
            }
            else
            {
                WeaponBasic wb =
                    GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(wi.WeaponConfigId);
                WeaponImg.sprite = CODUtil.GetWeaponSpriteByName(wb.IconName, true);
                WeaponRareBg.sprite = CODUtil.GetSpriteByRare(wi.getCurrentQuality());
                WeaponImg.gameObject.SetActive(true);
                WeaponRareBg.gameObject.SetActive(true);
                WeaponNameTxt.text = LangUtil.GetString(wb.Name);
                int rare = wi.getCurrentQuality();
                WeaponNameTxt.color = CODUtil.GetColorByRare(rare);
                if (wi.WeaponLevel > 0)
                {
                    Qualitytext.text = "+" + wi.WeaponLevel;
                    Qualitytext.color = CODUtil.GetColorByRare(rare);
                }

                AddBtn.SetActive(false);
            }
        }

        private void RefleshSoldierData()
        {
            ArmsData ad = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_ph.ArmsId);
            if (ad != null)
            {
                SoldierLevelTxt.text = LangUtil.GetString("UI_City_Text_Lv", ad.TypeId.ToString("n0"));
                SoldierImg.gameObject.SetActive(true);
                SoldierImg.sprite = CODUtil.GetSoldierSpriteByName(ad.IconS);

                Rank rank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(_ph.Rank);
                // The cap is rank troops divided by the population cost per soldier, in integer
                // division, so Troops 1000 and cost 3 give 333; with no rank it is 0.
                _maxSoldier = rank == null ? 0 : rank.Troops / ad.PopulationCost;
                _takeSoldier = _ph.ArmsNum;
                ArmyInfo ai = PlayerModel.PlayerData.GetArmyInfoByArmsId(_ph.ArmsId);
                _haveSoldier = ai == null ? 0 : ai.Count;

                SoldierBar.interactable = true;
                // maxValue is set before value because Slider clamps value to its range; in the
                // reverse order the carried count could be cut to the old maximum.
                SoldierBar.maxValue = _maxSoldier;
                SoldierBar.value = _ph.ArmsNum;
                SoldierMaxTxt.text = "/" + CommonUtils.Num_K(_maxSoldier);
                SoldierHaveTxt.text = CommonUtils.Num_K(_haveSoldier);
                // Updates the current and remaining texts directly in case the value write above
                // fired no event, and it also replaces the Num_K text that was just written into
                // SoldierHaveTxt.
                OnBarDrag(_ph.ArmsNum, false);

                // Reset after the value writes, which may have run the listener and set the flag,
                // so a refresh alone never causes a save.
                _needSaveSoldier = false;
            }
            else
            {
                SoldierImg.gameObject.SetActive(false);
                SoldierBar.interactable = false;
                // With no arms data the slider is emptied and disabled, with maxValue 1 and value
                // 0, and all counts are zero.
                SoldierBar.maxValue = 1;
                SoldierBar.value = 0;
                _maxSoldier = 0;
                _takeSoldier = 0;
                _haveSoldier = 0;
                SoldierLevelTxt.text = string.Empty;
                SoldierMaxTxt.text = "/0";
                SoldierHaveTxt.text = "0";
                OnBarDrag(0, false);

                _needSaveSoldier = false;
            }
        }

        public void SetData(ProtoHero data)
        {
            _ph = data;

            _needSaveSoldier = false;
            RefleshBaseData();
            RefleshSubData();
            RefleshSkillData();
            RefleshAiData();
            RefleshWeaponData();
            RefleshSoldierData();
            // The locks and slider interactability are applied after the refresh and follow the
            // war state, so this overrides what RefleshSoldierData set on SoldierBar.interactable.
            WeaponLock.SetActive(_ph.HeroState == HeroState.Warpath);
            SoldierLock.SetActive(_ph.HeroState == HeroState.Warpath);
            SoldierBar.interactable = !(_ph.HeroState == HeroState.Warpath);
            // Clears any reminder still showing, including one that the refresh's slider writes
            // may have triggered through OnBarDrag for a hero in war.
            if (WeaponLockReminderAnimator != null)
            {
                ResetWeaponAni();
            }

            if (SoldierLockReminderaAnimator != null)
            {
                ResetSoldierAni();
            }
        }

        public void SaveData()
        {
            // Sends only after a user change, for a hero with arms assigned that is not in war,
            // using the slider's current value as the carried count.
            if (_needSaveSoldier && _ph.ArmsId > 0 && _ph.HeroState != HeroState.Warpath)
            {
                PlayerNetManager.SaveSoldier(_ph.KeyId, _ph.ArmsId, (int)SoldierBar.value);
            }
        }
    }
}
