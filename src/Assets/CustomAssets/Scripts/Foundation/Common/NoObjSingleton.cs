namespace Assets.CustomAssets.Scripts.Foundation.Common
{
    /// <summary>
    /// A singleton that is not a component: created, and initialised once, on first use of Instance.
    /// </summary>
    public class NoObjSingleton<T> where T : NoObjSingleton<T>, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Stored before Init, so that Init may use Instance.
                    _instance = new T();
                    _instance.Init();
                }
                return _instance;
            }
        }

        protected virtual void Init()
        {
        }
    }
}
