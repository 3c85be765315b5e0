/*
 * Draws one locked city area from its LockAreaModelView: a box collider and selection volume sized
 * to the area, a tree model, a colored outline, and UI that depends on the area's state. Each
 * Refresh resizes the view, opens or removes the pop-up for a selected area, shows a progress bar
 * that follows the area while it unlocks, destroys the object once it is unlocked, and updates the
 * selection and outline colors. Clicks arrive through the static PointerResponser event: a click
 * on this area's own responser toggles selection, and any other click deselects it. A static
 * select action lets other code set selection by area id.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using UnityEngine;
using Assets.CustomAssets.Scripts.Foundation.UI;
using UnityEngine.EventSystems;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.ModelView.Ui.InnerCity;
using Assets.CustomAssets.Scripts.Foundation.Sound;
using CustomAssets.Scripts.ModelView.Ui.BackPack;
using CustomAssets.Scripts.View.Ui.InnerCity;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    public class LockAreaView : ViewBase<LockAreaModelView>
    {
        /// <summary>
        /// The only responser whose clicks toggle this area; a click from any other responser
        /// deselects it.
        /// </summary>
        [SerializeField] protected PointerResponser LockPointResponser;
        /// <summary>
        /// Scaled to Width × 3 × Height and active only while the area is selected.
        /// </summary>
        [SerializeField] protected GameObject SelectRoot;
        [SerializeField] protected GameObject CanUnlockRoot;
        /// <summary>
        /// The two tree prefabs are picked by whether AreaId is odd (Type1) or not (Type2).
        /// </summary>
        [SerializeField] protected GameObject LockTreePrefab10X10Type1;
        [SerializeField] protected GameObject LockTreePrefab10X10Type2; 

        /// <summary>
        /// Added in Init and resized on every Refresh.
        /// </summary>
        private BoxCollider _box;
        private InnerCityLockBoard _innerCityLockBoard;
        private InnerCityWorkList _innerCityWorkList;
        /// <summary>
        /// Set just before Destroy so that later refreshes in the same frame do not call Destroy
        /// again.
        /// </summary>
        private bool _isToDestroy = false;
        /// <summary>
        /// Stops the speed-up window from reopening on every refresh while the area stays selected;
        /// it is cleared on deselect.
        /// </summary>
        private bool _isOpenSpeedView = false;
        private GameObject _lockTreeGameObject;
        
        /// <summary>
        /// Destroy is deferred to the end of the frame, so the steps after RefreshToDestroy still
        /// run on an area that has just unlocked.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
            ReSizeView();
            RefreshPopView();
            RefreshProgressBar();
            RefreshToDestroy();
            RefreshSelectEffect();
            RefreshCanUnlockRoot();
        }

        protected override void Init()
        {
            // ReSizeView dereferences _box, so this must have run before the first Refresh.
            _box = gameObject.AddComponent<BoxCollider>();
        }

        protected void OnEnable()
        {
            // The event is static, so every area view hears every responser's clicks and
            // OnPointClick filters them.
            PointerResponser.PointerClickEvent += OnPointClick;
            LockAreaModelView.SetSelectAction += OnSetSelectAction;
                
        }

        protected void OnDisable()
        {
            PointerResponser.PointerClickEvent -= OnPointClick;
            LockAreaModelView.SetSelectAction -= OnSetSelectAction;
            // The pop-up and progress bar are parented under UI managers, not this object, so they
            // are removed here or they would outlive it.
            RemoveAreaPop();
            RemoveAreaProgressBar();
        }

        private void OnPointClick(PointerResponser arg1, PointerEventData arg2)
        {
            // Clicking anywhere else through a responser deselects this area.
            if (arg1 != LockPointResponser)
            {
                ModelView.Select = false;
                return;
            }
            // Areas that are neither unlocking nor selectable ignore their own clicks; unlocking
            // areas stay clickable so the speed-up view can open.
            if (!ModelView.IsUnlocking && !ModelView.CanSelect)
                return;
            ModelView.Select = !ModelView.Select;
            SoundManager.PlayAudioEffect(AudioNameEnum.City_Default_TapUnlockArea.ToString());
            if (arg1 == LockPointResponser)
            {
                // This check is only logged; it does not affect selection.
                var flag = Model.ClientSync.City.CityMap.CanUnLockArea(Model.Player.PlayerModel.PlayerData,
                    ModelView.AreaId);
                Debug.Log(string.Format("--OnPointClick AreaId={0} | canUnlock={1}", ModelView.AreaId, flag));
            }
        }

        // 调整视图表现大小
        private void ReSizeView()
        {
            // The area's local origin is a corner, so the box is centered at half the extents and
            // spans 0..Width on x and 0..Height on z. For a 10×10 area: center (5,0,5), size
            // (10,0.1,10).
            _box.center = new Vector3(ModelView.Width * 0.5f,0,ModelView.Height * 0.5f);
            _box.size = new Vector3(ModelView.Width ,0.1f,ModelView.Height );
            if (_lockTreeGameObject == null)
            {
                // Created lazily on the first refresh because the prefab choice depends on
                // ModelView.AreaId.
                SetLockTreeGameObject();
            }
            SelectRoot.transform.localScale = new Vector3(ModelView.Width ,3,ModelView.Height );
            // Raised by half of its 3-unit y scale and centered over the area like the collider.
            SelectRoot.transform.localPosition = new Vector3(ModelView.Width * 0.5f,1.5f,ModelView.Height * 0.5f);
        }

        // 解锁建筑区域打开
        private void RefreshPopView()
        {
            // Precedence among the states: unlocking opens the speed-up view, unlockable opens the
            // lock board, and still locked opens the info panel.
            if (ModelView.Select)
            {
                //解锁建筑区域可以加速解锁
                if (ModelView.IsUnlocking)
                {
                    if(!_isOpenSpeedView)
                        OpenSpeedUpView();
                }
                else if (ModelView.CanUnLock)
                {
                    SetAreaPop();
                }
                else if(!ModelView.IsUnlocked)
                {
                    // The area is selected but neither unlocking nor unlockable, so the panel
                    // explains why it cannot be unlocked.
                    OpenCantUnlockInfoPanel();
                }
            }
            else
            {
                RemoveAreaPop();
                // Reset so that the next selection of an unlocking area opens the speed-up view
                // again.
                _isOpenSpeedView = false;
            }
        }

        private void OpenCantUnlockInfoPanel()
        {
            CODWindowManager.Instance.Open(UiViewEnum.InnerCityUnlockInfoView, ModelView, WindowLayer.Window,
                WindowAni.DefaultOpen);

        }
      
        
        //打开建筑加速面板
        private void OpenSpeedUpView()
        {
            // Set first so that RefreshPopView skips reopening while the area stays selected.
            _isOpenSpeedView = true;
            ItemSpeedOpen speedUpData = new ItemSpeedOpen();
            // The model-view times are divided by 1000 and truncated to whole seconds. For
            // example, start 5,000 and end 65,000 give 5 and 65, and TotalTime becomes 60.
            speedUpData.EndTime = (int)(ModelView.EndTime / 1000);
            speedUpData.StartTime = (int)(ModelView.StartTime / 1000);
            speedUpData.TotalTime = speedUpData.EndTime - speedUpData.StartTime;
            speedUpData.Speedtype = Model.ClientSync.SpeedType.Building;
            // The area id, the Building speed type and the LockRect sender identify this request
            // to the speed-up window.
            speedUpData.Id = ModelView.AreaId;
            speedUpData.Sender = SpeedUpSender.LockRect;
            List<ItemSpeedOpen> speedUpDataInfos = new List<ItemSpeedOpen>();
            speedUpDataInfos.Add(speedUpData);
            // The window takes a list even for a single entry.
            CODWindowManager.Instance.Open(UiViewEnum.ItemSpeedUpView, speedUpDataInfos, WindowLayer.Popup,
                WindowAni.DefaultOpen);
        }

        private void SetAreaPop()
        {
            // An existing board is reused and only rebound to the current data.
            if (_innerCityLockBoard != null)
            {
                _innerCityLockBoard.SetData(ModelView);
                return;
            }
            // The board is loaded by name and instantiated under the scene UI root, not under this
            // area.
            var path = Foundation.Utils.FileUtil.GetFileFullPath("InnerCityLockBoard");
            var obj = Foundation.Res.Assets.Load<GameObject>(path);
            _innerCityLockBoard =
                Utility.AddChildGameObjectAsLastSibling(obj, SceneUIManager.Instance.UiRoot())
                    .GetComponent<InnerCityLockBoard>();
            // Stretched to the full screen size and centered on its anchors.
            _innerCityLockBoard.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);
            _innerCityLockBoard.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);
            _innerCityLockBoard.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            _innerCityLockBoard.SetData(ModelView);
        }

        private void RemoveAreaPop()
        {
            if (_innerCityLockBoard != null)
            {
                // The reference is not cleared here, unlike RemoveAreaProgressBar.
                Destroy(_innerCityLockBoard.gameObject);
            }
        
        }

        
        private void RefreshProgressBar()
        {
            // The bar exists only while unlocking and is removed in every other state.
            if (ModelView.IsUnlocking)
                SetAreaProgressBar();
            else
                RemoveAreaProgressBar();
        }

        private void SetAreaProgressBar()
        {
            if (_innerCityWorkList != null)
            {
                _innerCityWorkList.SetData(ModelView);
                return;
            }
            // The offset comes from the area size: Width 10 and Height 6 give (3,0,-5) relative to
            // the followed target.
            _innerCityWorkList = AddBuildingFollowUi<InnerCityWorkList>("InnerCityWorkList", new Vector3(ModelView.Height * 0.5f,0,-ModelView.Width * 0.5f));
            _innerCityWorkList.SetData(ModelView);
        }

        private void RemoveAreaProgressBar()
        {
            if (_innerCityWorkList != null)
            {
                Destroy(_innerCityWorkList.gameObject);
                // Cleared so that the next unlocking state creates a fresh bar.
                _innerCityWorkList = null;
            }
        }

        /// <summary>
        /// Builds a follow request tracking this gameObject with the main camera and returns
        /// component T from the UI that SceneUIManager creates.
        /// </summary>
        private T AddBuildingFollowUi<T>(string uiViewName, Vector3 offset)
        {
            var param = new FollowParam();
            param.FollowCamera = Camera.main;
            param.Target = gameObject;
            param.uiViewName = uiViewName;
            param.Offset = offset;
            var ui = SceneUIManager.Instance.AddFollowUI(param);
            return ui.GetComponent<T>();
        }
        
        
        //如果已经解锁，销毁
        private void RefreshToDestroy()
        {
            // Only the first refresh after unlocking destroys the object; the flag blocks repeats.
            if (ModelView.IsUnlocked && !_isToDestroy)
            {
                _isToDestroy = true;
                Destroy(gameObject);
            }
        }

        //设置选中效果
        private void RefreshSelectEffect()
        {
            if (ModelView.Select)
            {
                // Only the first Renderer found in the children is tinted; accessing .material
                // gives that renderer its own material instance. Selected areas glow green, others
                // red.
                GetComponentInChildren<Renderer>().material.SetColor("_EmissionColor", Color.green);
                SelectRoot.SetActive(true);
            }
            else
            {
                GetComponentInChildren<Renderer>().material.SetColor("_EmissionColor", Color.red);
                SelectRoot.SetActive(false); 
            }
        }

        private void OnSetSelectAction(long areaId, bool select)
        {
            // Every view receives the broadcast; only the view with the matching area id changes
            // its selection.
            if (areaId == ModelView.AreaId)
            {
                ModelView.Select = select;
            }
        }

        //设置可解锁效果
        private void RefreshCanUnlockRoot()
        {
            // The outline is always shown; only its color and sorting order depend on the state.
            CanUnlockRoot.SetActive(true);
            CanUnlockRoot.transform.localPosition = new Vector3(ModelView.Width * 0.5f,0.1f,ModelView.Height*0.5f);
            // Expects four children named Up, Down, Left and Right.
            var up = CanUnlockRoot.transform.Find("Up");
            var down = CanUnlockRoot.transform.Find("Down");
            var left = CanUnlockRoot.transform.Find("Left");
            var right = CanUnlockRoot.transform.Find("Right");
            
            // Each edge moves out from the area's center by half an extent. For a 10×6 area: Up at
            // z=3, Down at z=-3, Left at x=-5, Right at x=5.
            up.localPosition = new Vector3(0, 0,ModelView.Height*0.5f);
            down.localPosition = new Vector3(0,0,-ModelView.Height*0.5f);
            left.localPosition = new Vector3(-ModelView.Width*0.5f,0,0);     
            right.localPosition = new Vector3(ModelView.Width*0.5f,0,0);     
            
            // Top and bottom sprites span the width, side sprites span the height, and each is 0.1
            // thick.
            up.GetComponent<SpriteRenderer>().size = new Vector2(ModelView.Width,0.1f);
            down.GetComponent<SpriteRenderer>().size = new Vector2(ModelView.Width,0.1f);
            left.GetComponent<SpriteRenderer>().size = new Vector2(ModelView.Height,0.1f);
            right.GetComponent<SpriteRenderer>().size = new Vector2(ModelView.Height,0.1f);

            SpriteRenderer[] renderers= CanUnlockRoot.GetComponentsInChildren<SpriteRenderer>();
            // Unlockable or unlocking areas draw green at sorting order 1, so they sort above
            // white outlines at order 0.
            if (ModelView.CanUnLock || ModelView.IsUnlocking)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].color = Color.green;
                    renderers[i].sortingOrder = 1;
                }
            }
            else
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].color = Color.white;
                    renderers[i].sortingOrder = 0;
                }
            }
        }

        private void SetLockTreeGameObject()
        {
            if(_lockTreeGameObject != null)
                return;
            // An odd id picks Type1. An even or negative id picks Type2, because a negative odd id
            // gives -1.
            var prefab = (ModelView.AreaId%2==1) ? LockTreePrefab10X10Type1.transform : LockTreePrefab10X10Type2.transform;
            _lockTreeGameObject =Utility.AddChildAsLastSibling(prefab,transform).gameObject;
            // (5,0,5) is the center of a 10×10 area, the size the prefab names describe.
            _lockTreeGameObject.transform.localPosition = new Vector3(5, 0, 5); 
            // Rotation follows AreaId mod 4: 1 gives 0°, 2 gives 90°, 3 gives -90°, and 0 or a
            // negative remainder gives 180°. For example, id 6 uses Type2 rotated 90°.
            int type = ModelView.AreaId % 4;
            if (type == 1)
            {
                _lockTreeGameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (type == 2)
            {
                _lockTreeGameObject.transform.localEulerAngles = new Vector3(0, 90, 0);
            }
            else if(type == 3)
            {
                _lockTreeGameObject.transform.localEulerAngles = new Vector3(0, -90, 0);
            }
            else
            {
                _lockTreeGameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
        }
    }
}
