// Stand-in for UnityEngine.AsyncOperation: an operation that the player loop or a worker completes.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            _completed?.Invoke(this);
        }
    }
}
