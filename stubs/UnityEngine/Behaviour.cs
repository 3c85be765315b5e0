// Stand-in for UnityEngine.Behaviour: a component that can be enabled, with Unity's message life cycle.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField]
        private bool _enabled = true;

        internal bool Awoken { get; private set; }

        // OnEnable has been sent and OnDisable not since.
        internal bool Live { get; private set; }

        internal bool Started { get; set; }

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Refresh();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        // Sends Awake, OnEnable and OnDisable as the object's state now calls for; messages may change that state.
        internal override void Refresh()
        {
            if (Destroyed)
            {
                return;
            }
            if (gameObject.activeInHierarchy && !Awoken)
            {
                Awoken = true;
                PlayerLoop.Register(this);
                Messages.Send(this, "Awake", null);
            }
            var shouldLive = !Destroyed && _enabled && gameObject.activeInHierarchy;
            if (shouldLive && !Live)
            {
                Live = true;
                Messages.Send(this, "OnEnable", null);
            }
            else if (!shouldLive && Live)
            {
                Live = false;
                Messages.Send(this, "OnDisable", null);
            }
            if (!gameObject.activeInHierarchy)
            {
                Coroutines.StopAll(this);
            }
        }

        internal override void DestroyNow()
        {
            if (Destroyed)
            {
                return;
            }
            if (Live)
            {
                Live = false;
                Messages.Send(this, "OnDisable", null);
            }
            Coroutines.StopAll(this);
            if (Awoken)
            {
                Messages.Send(this, "OnDestroy", null);
                PlayerLoop.Unregister(this);
            }
            base.DestroyNow();
        }
    }
}
