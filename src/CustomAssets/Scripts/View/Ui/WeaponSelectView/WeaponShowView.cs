/*
 * Gallery window that renders the player's weapon models through a dedicated camera into a
 * RenderTexture shown on a RawImage. A type toggle calls ShowGuns, which filters the owned weapons
 * and keeps one per config id. It then spawns the models in a diagonal row and resets the
 * selection. The previous and next buttons move _currentIndex and tween every model so that the
 * selected one sits at the origin. UpdateText mirrors the selection in the name, description and
 * counter texts. The info button opens a detail rect and hides every other model; its close
 * callback shows them again.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using CustomAssets.Scripts.ModelView.Ui.Weapon;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.View.Components;
using Com.Albetro.Cod.Protocol;
using DG.Tweening;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.WeaponSelectView
{
    public class WeaponShowView : Assets.CustomAssets.Scripts.Foundation.ModelView.Window<WeaponShowModelView>
    {
        [SerializeField] protected Button BackBtn;
        [SerializeField] protected Toggle AllTog;
        [SerializeField] protected Toggle PistolTog;
        [SerializeField] protected Toggle RifeTog;
        [SerializeField] protected Toggle SniperTog;
        [SerializeField] protected Toggle HeavyTog;
        [SerializeField] protected Toggle SmgTog;
        [SerializeField] protected Button PreBtn;
        [SerializeField] protected Button NextBtn;
        [SerializeField] protected Button InfoBtn;
        [SerializeField] protected CodTextAgent NameTxt;
        [SerializeField] protected Text DesTxt;
        [SerializeField] protected Text CountTxt;
        [SerializeField] protected RawImage ShowImg;
        [SerializeField] protected Camera Cam;
        [SerializeField] protected Transform ModelRoot;

        [SerializeField] protected WeaponInfoRect InfoRect;

        /// <summary>
        /// Render target for Cam. InitCamera rebuilds it at the size of ShowImg, and OnDisable
        /// releases it.
        /// </summary>
        private RenderTexture _tmpTexture;
        /// <summary>
        /// Index into _list of the centred model; ShowGuns resets it to 0.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Models spawned for the current filter, in the order of the deduplicating dictionary;
        /// they are destroyed on every rebuild.
        /// </summary>
        private readonly List<WeaponModel> _list = new List<WeaponModel>();

        /// <summary>
        /// Unity calls OnEnable before Start, so on first activation InitCamera runs twice; the
        /// second call releases the texture made by the first.
        /// </summary>
        private void OnEnable()
        {
            InitCamera();
        }

        /// <summary>
        /// Releases the render texture when hidden; it is recreated in InitCamera, which runs
        /// from Start and OnEnable.
        /// </summary>
        private void OnDisable()
        {
            if (_tmpTexture != null)
            {
                _tmpTexture.Release();
                Destroy(_tmpTexture);
                _tmpTexture = null;
            }
        }

        private void Start()
        {
            BackBtn.onClick.AddListener(OnBackClick);
            PreBtn.onClick.AddListener(OnPreClick);
            NextBtn.onClick.AddListener(OnNextClick);
            InfoBtn.onClick.AddListener(OnInfoClick);
            AllTog.onValueChanged.AddListener(OnToggleChange);
            PistolTog.onValueChanged.AddListener(OnToggleChange);
            RifeTog.onValueChanged.AddListener(OnToggleChange);
            SniperTog.onValueChanged.AddListener(OnToggleChange);
            HeavyTog.onValueChanged.AddListener(OnToggleChange);
            SmgTog.onValueChanged.AddListener(OnToggleChange);
            // The info rect receives OnInfoRectClose as its close callback.
            InfoRect.CloseAction = OnInfoRectClose;

            InitCamera();
            ShowGuns(WeaponListType.All);
        }

        /// <summary>
        /// Points ShowImg back at this view's render texture and reactivates every model that
        /// OnInfoClick hid.
        /// </summary>
        private void OnInfoRectClose()
        {
            ShowImg.texture = _tmpTexture;
            for (var i = 0; i < _list.Count; i++)
            {
                _list[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// With an empty list nothing opens. Otherwise the current weapon's data goes to the info
        /// rect, and every other model is hidden so only the current one stays visible.
        /// </summary>
        private void OnInfoClick()
        {
            if (_list.Count <= 0)
            {
                return;
            }
            InfoRect.gameObject.SetActive(true);
            InfoRect.SetData(_list[_currentIndex].GetData());
            var rect = ShowImg.transform.parent.GetComponent<RectTransform>();
            InfoRect.SetBox(rect, ShowImg);

            for (var i = 0; i < _list.Count; i++)
            {
                if (i != _currentIndex)
                {
                    _list[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnToggleChange(bool arg0)
        {
            // Toggles also fire when they turn off; those calls return here, so only the toggle
            // turning on triggers a rebuild.
            if (!arg0)
            {
                return;
            }

            // Toggles are checked in a fixed order and the first one that is on wins. Heavy maps
            // to MachineGun and Smg maps to ShotGun.
            if (PistolTog.isOn)
            {
                ShowGuns(WeaponListType.Pistol);
                return;
            }

            if (RifeTog.isOn)
            {
                ShowGuns(WeaponListType.Rifle);
                return;
            }

            if (SniperTog.isOn)
            {
                ShowGuns(WeaponListType.Sniper);
                return;
            }

            if (HeavyTog.isOn)
            {
                ShowGuns(WeaponListType.MachineGun);
                return;
            }

            if (SmgTog.isOn)
            {
                ShowGuns(WeaponListType.ShotGun);
                return;
            }

            if (AllTog.isOn)
            {
                ShowGuns(WeaponListType.All);
            }
        }

        private void ShowGuns(WeaponListType wlt)
        {
            // When the player has no weapon list, the filter stays empty, leaving no models and
            // the text "0/0".
            var filter = new List<WeaponInfo>();
            if (wlt == WeaponListType.All)
            {
                if (PlayerModel.PlayerData.WeaponInfos != null)
                {
                    filter = PlayerModel.PlayerData.WeaponInfos.ToList();
                }
            }
            else
            {
                if (PlayerModel.PlayerData.WeaponInfos != null)
                {
                    foreach (var weapon in PlayerModel.PlayerData.WeaponInfos)
                    {
                        var wb = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(weapon.WeaponConfigId);
                        // Filtering compares the weapon's type with the enum value, as the
                        // weapon change window's tabs do.
                        if (wb.WeaponTypeId == (int) wlt)
                        {
                            filter.Add(weapon);
                        }
                    }
                }
            }

            // Keeps one weapon per config id, choosing the highest InitRare and, on a tie, the
            // higher WeaponLevel; on a full tie the first one seen stays. For id 7 held at rare 3
            // level 2 and rare 3 level 5, the level-5 copy stays; a rare 4 level 0 copy would beat
            // both.
            var dict = new Dictionary<int, WeaponInfo>();
            foreach (var weaponInfo in filter)
            {
                if (dict.ContainsKey(weaponInfo.WeaponConfigId))
                {
                    if (weaponInfo.InitRare > dict[weaponInfo.WeaponConfigId].InitRare)
                    {
                        dict[weaponInfo.WeaponConfigId] = weaponInfo;
                    }
                    else if (weaponInfo.InitRare == dict[weaponInfo.WeaponConfigId].InitRare)
                    {
                        if (weaponInfo.WeaponLevel > dict[weaponInfo.WeaponConfigId].WeaponLevel)
                        {
                            dict[weaponInfo.WeaponConfigId] = weaponInfo;
                        }
                    }
                }
                else
                {
                    dict.Add(weaponInfo.WeaponConfigId, weaponInfo);
                }
            }

            // Models from the previous filter are destroyed before the new set is built.
            foreach (var model in _list)
            {
                Destroy(model.gameObject);
            }
            _list.Clear();
            var index = 0;
            foreach (var pair in dict)
            {
                var wb = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(pair.Value.WeaponConfigId);

                // The prefab path is "Prefabs/Weapon/" plus the config's ModelName. A missing
                // prefab is skipped without advancing index, so the row has no gap.
                var cameraWeaponModel = Resources.Load<WeaponModel>("Prefabs/Weapon/"+wb.ModelName);
                if (cameraWeaponModel == null)
                {
                    continue;
                }
                var model = Instantiate(cameraWeaponModel, ModelRoot);
                model.transform.localScale = Vector3.one;
                if (index == 0)
                {
                    model.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    // Model n is placed at (n, -0.1n, n), so each later model sits one unit right,
                    // lower and further back; index 2 lands at (2, -0.2, 2).
                    model.transform.localPosition = new Vector3(index, -0.1f * index, index);
                }

                model.SetCamera(Cam);
                model.SetData(pair.Value);
                model.AddMark(false);
                _list.Add(model);
                index++;
            }
            // The selection returns to the first model after every rebuild.
            _currentIndex = 0;
            UpdateText();
        }

        private void OnNextClick()
        {
            _currentIndex += 1;
            // Clamps the index to the range 0 to Count-1. With an empty list Count-1 is -1, and
            // the second check brings the index back to 0.
            if (_currentIndex >= _list.Count)
            {
                _currentIndex = _list.Count - 1;
            }
            if (_currentIndex < 0)
            {
                _currentIndex = 0;
            }
            UpdateModelMove();
            UpdateText();
        }

        private void OnPreClick()
        {
            // Only the lower bound is needed, since stepping back cannot pass the last index.
            _currentIndex -= 1;
            if (_currentIndex < 0)
            {
                _currentIndex = 0;
            }
            UpdateModelMove();
            UpdateText();
        }

        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }

        private void InitCamera()
        {
            // Any previous texture is released and destroyed first, so repeated calls do not pile
            // up textures.
            if (_tmpTexture != null)
            {
                _tmpTexture.Release();
                Destroy(_tmpTexture);
                _tmpTexture = null;
            }

            var rectTransform = ShowImg.GetComponent<RectTransform>();
            var rect = rectTransform.rect;
            // Texture size is the ShowImg rect truncated to whole pixels, with a 24-bit depth
            // buffer.
            _tmpTexture = new RenderTexture((int)rect.width, (int)rect.height, 24);
            Cam.targetTexture = _tmpTexture;
            Cam.enabled = true;
            ShowImg.texture = _tmpTexture;
        }

        private void UpdateText()
        {
            if (_list.Count <= 0)
            {
                NameTxt.Text = string.Empty;
                DesTxt.text = string.Empty;
                CountTxt.text = @"0/0";
                return;
            }
            var wi = _list[_currentIndex].GetData();
            var wb = GdsManager.Instance.GetGds<GdsWeaponBasic>().GetItemById(wi.WeaponConfigId);
            NameTxt.Text = LangUtil.GetString(wb.Name);
            DesTxt.text = LangUtil.GetString(wb.Descript);
            // The counter is 1-based; index 0 of 3 models shows "1/3".
            CountTxt.text = _currentIndex + 1 + @"/" + _list.Count;
        }

        private void UpdateModelMove()
        {
            if (_list.Count <= 0)
            {
                return;
            }

            var index = 0;
            foreach (var model in _list)
            {
                // Each model's target comes from dif = index - _currentIndex. The current model
                // moves to (0, 0, 0), and the others move to (dif, -0.1, |dif|) over 0.3 seconds.
                // With current 2, model 0 goes to (-2, -0.1, 2).
                var dif = index - _currentIndex;
                var absDif = dif < 0 ? -dif : dif;
                // Kills any running tweens registered under the model before the new move starts.
                DOTween.Kill(model);
                if (dif == 0)
                {
                    model.transform.DOLocalMove(new Vector3(dif, 0, absDif), 0.3f);
                }
                else
                {
                    model.transform.DOLocalMove(new Vector3(dif, -0.1f, absDif), 0.3f);
                }
                index++;
            }
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
            
        }
    }
}
