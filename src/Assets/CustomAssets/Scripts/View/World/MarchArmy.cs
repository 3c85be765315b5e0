/*
 * Shows one marching army on the world map. ShowExpedition takes a MarchInfo. It first clears
 * earlier tweens, firing and this march's menu, then places the army on the start-to-end line
 * using elapsed server time. Based on the march state it then tweens toward the target, parks
 * within attack range and starts the launcher, or hides itself. The projectile launcher reads
 * GetTarget, ProjectileSpeed and IsAimed through ILauncherOwner. Clicks arrive through a static
 * event shared by all responders, and this army opens the building menu only for its own.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.ModelView.Ui.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.View.Ui.World;
using Assets.CustomAssets.Scripts.View.UiManager;
using Assets.CustomAssets.Scripts.View.PvpBattle;
using Com.Albetro.Cod.Protocol;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Tweener = DG.Tweening.Tweener;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class MarchArmy : ViewBase<MarchArmyModelView>, ILauncherOwner
    {
        /// <summary>
        /// Returned through ProjectileSpeed to the launcher.
        /// </summary>
        readonly float _pSpeed = 30f;        
        private ProjectileLauncher _launcher;
        [HideInInspector]
        public Transform MarchLine;
        /// <summary>
        /// How far short of the target the army stops; UpdateEndPositionOffset resets it for each
        /// march.
        /// </summary>
        private float AttackFrom = 1.5f;
        private Animator _animator;
        private PointerResponser _pointerResponser;
        private WorldMapView _worldMapView;
        private MarchState _lastMarchState;

        protected override void Awake()
        {
            base.Awake();
            _animator = GetComponent<Animator>();
            _launcher = GetComponent<ProjectileLauncher>();
            _launcher.Init(this, 2.5f, 3);
            _pointerResponser = GetComponent<PointerResponser>();
        }

        private void OnPointerClickEvent(PointerResponser arg1, PointerEventData arg2)
        {
            // The event is static and fires for every responder, so only clicks on this army's own
            // responder open its menu.
            if (arg1 == _pointerResponser)
            {
                ShowMenu();
            }
        }

        private void OnEnable()
        {
            PointerResponser.PointerClickEvent += OnPointerClickEvent;
        }

        private void OnDisable()
        {
            PointerResponser.PointerClickEvent -= OnPointerClickEvent;
        }

        private void Start()
        {
            _animator.SetFloat("Speed", 1f);
        }

        public void ShowExpedition(MarchInfo info, WorldMapView worldMapView)
        {
            _worldMapView = worldMapView;

            // Runs before MarchInfo is replaced, so CloseMenu still compares against the previous
            // march's id.
            Cleanup();

            this.ModelView.MarchInfo = info;

            UpdateEndPositionOffset();

            var end = info.ToPoint();
            var start = info.FromPoint();
            var marchDiff = end - start;

            // Server time and both march times are all divided by 1000; deltaTime below passes the
            // scaled difference to DOMove as the duration.
            var now = Utility.GetServerTime() / 1000;
            var startTime = info.StartTime / 1000;
            var endTime = info.EndTime / 1000;

            // A finished march is treated as being at its end time, so elapsed time never exceeds
            // the total.
            if (now > endTime)
            {
                now = endTime;
            }
            
            // Only an army still at the world origin is placed on the line; one already placed
            // keeps its position. For start 0, end 100 and now 25, schedule is 0.25, so it sits a
            // quarter of the way along; a total of zero or less leaves it at start.
            var diff = (int)(Vector3.zero - transform.position).magnitude;
            if (diff == 0)
            {
                var total = endTime - startTime;
                var cur = now - startTime;
                var schedule = 0f;
                if (total > 0)
                {
                    schedule = (float)cur / (endTime-startTime);                    
                }
                schedule = Mathf.Clamp(schedule, 0, 1);

                transform.position = start + marchDiff * schedule;
            }

            transform.forward = marchDiff;

            gameObject.SetActive(true);
            MarchLine.GetComponent<MarchLine>().gameObject.SetActive(true);

            var deltaTime = 0f;
            switch (info.MarchState)
            {
                case MarchState.GoOut:
                    // If the army is already within AttackFrom of the end, no tween starts and it
                    // stays where it is.
                    if ((end - transform.position).magnitude >= AttackFrom)
                    {
                        deltaTime = endTime - now;
                        transform.DOMove(end - transform.forward * AttackFrom, deltaTime).SetEase(Ease.Linear).OnComplete(OnReachTarget);
                    }
                    break;
                case MarchState.Battle:
                    // Snaps to AttackFrom short of the end along the march direction and starts
                    // firing.
                    transform.position = end - marchDiff.normalized * AttackFrom;
                    DoAttack();
                    break;
                case MarchState.GoBack:
                    Cleanup();
                    _animator.SetFloat("Speed", 1f);
                    // Keeps the army at least AttackFrom away from start before the linear tween
                    // over the remaining time.
                    if ((start - transform.position).magnitude < AttackFrom)
                    {
                        transform.position = start + marchDiff.normalized * AttackFrom;
                    }
                    deltaTime = endTime - now;
                    transform.DOMove(end, deltaTime).SetEase(Ease.Linear).OnComplete(OnReachTarget);
                    break;
                // Collect hides both the army and its line.
                case MarchState.Collect:
                    Cleanup();
                    gameObject.SetActive(false);
                    MarchLine.GetComponent<MarchLine>().gameObject.SetActive(false);
                    break;
            }

            // Runs for every march state, so the line always reflects the latest MarchInfo.
            MarchLine.GetComponent<MarchLine>().Show(info, _worldMapView);
        }

        private void UpdateEndPositionOffset()
        {
            // Player targets give 1.5, monsters and resource fields 0.5, and every other action 0.
            var marchAction = ModelView.MarchInfo.MarchAction;
            if (marchAction == MarchAction.Player)
            {
                AttackFrom = 1.5f;
            }
            else if (marchAction == MarchAction.Monster || marchAction == MarchAction.ResourceField)
            {
                AttackFrom = 0.5f;
            }
            else
            {
                AttackFrom = 0f;
            }
        }

        private void OnReachTarget()
        {
        }

        /// <summary>
        /// Stops firing, coroutines and tweens on this transform, then closes this army's menu and
        /// releases the camera's focus on this army.
        /// </summary>
        public void Cleanup()
        {            
            _launcher.Activate(false);
            _launcher.StopAllCoroutines();
            StopAllCoroutines();
            transform.DOKill();
            
            CloseMenu();

            // Unity's object test; no map view is set until ShowExpedition first runs.
            if (_worldMapView)
            {
                _worldMapView.CancelFocusOnTarget(transform);
            }
        }

        private void DoAttack()
        {
            // Firing starts only when the army and all of its parents are active.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                _launcher.Activate(true);
            }
        }

        public Vector3 GetTarget()
        {
            // Jitters x and z by up to 1.5 for player targets and 0.5 otherwise, the same as the
            // stop distances, so shots land around the target.
            var target = ModelView.MarchInfo.ToPoint();
            if (ModelView.MarchInfo.MarchAction == MarchAction.Player)
            {
                target.x += UnityEngine.Random.Range(-1.5f, 1.5f);
                target.z += UnityEngine.Random.Range(-1.5f, 1.5f);
            }
            else
            {
                target.x += UnityEngine.Random.Range(-0.5f, 0.5f);
                target.z += UnityEngine.Random.Range(-0.5f, 0.5f);
            }
            return target;
        }

        public float ProjectileSpeed
        {
            get
            {
                return _pSpeed;
            }
        }

        /// <summary>
        /// The launcher aims only while the march is in the Battle state.
        /// </summary>
        public bool IsAimed()
        {
            return ModelView.MarchInfo.MarchState == MarchState.Battle;
        }

        protected override void Refresh(object dataChangedInfos = null)
        {

        }

        public void OnHitCallback(long attackerId)
        {
            
        }

        public long Id()
        {
            return ModelView.MarchInfo.MarchId;
        }

        public void ShowMenu()
        {
            // Centres the camera on the army, opens the menu for this march, focuses on it and
            // records the state it was opened in.
            _worldMapView.MoveToPos(transform.position);
            var buildingMenuModelView = new BuildingMenuModelView.BuildingMenuParam();
            buildingMenuModelView.marchInfo = this.ModelView.MarchInfo;
            CODWindowManager.Instance.Open(UiViewEnum.BuildingMenu, buildingMenuModelView, WindowLayer.SinglePVEUI, WindowAni.DefaultOpen);
            _worldMapView.FocusOnTarget(transform);
            _lastMarchState = this.ModelView.MarchInfo.MarchState;
        }

        public void CloseMenu()
        {
            // Returns early when no march is set yet, as happens when Cleanup runs before the
            // first MarchInfo is assigned.
            if (ModelView == null || ModelView.MarchInfo == null)
            {
                return;
            }

            GameObject go = CODWindowManager.Instance.GetWindowByName(UiViewEnum.BuildingMenu.ToString());
            if (!go)
            {
                return;
            }
            BuildingMenu buildingMenu = go.GetComponent<BuildingMenu>();
            if (!buildingMenu)
            {
                return;
            }
            // Closes the menu only if it belongs to this march and was not opened from the march
            // line.
            if (buildingMenu.ModelView.MenuParam.marchInfo != null
                && buildingMenu.ModelView.MenuParam.marchInfo.MarchId == ModelView.MarchInfo.MarchId)
            {
                if (!buildingMenu.ModelView.MenuParam.isMarchLine)
                {
                    CODWindowManager.Instance.CloseWindow(UiViewEnum.BuildingMenu);
                }
            }
        }
    }
}
