// Stand-in for UnityEngine.AsyncOperation: an operation that the player loop or a worker thread completes.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
        }

        internal void Complete()
        {
            _isDone = true;
        }
    }
}
