// Stand-in for UnityEngine.MonoBehaviour: a game script, with coroutines and delayed calls.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, c => c.Routine == routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            // A name that matches no method is skipped here without a message; Unity logs that the
            // method couldn't be called.
            PlayerLoop.InvokeLater(this, methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.InvokeLater(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            PlayerLoop.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvoke(this, methodName);
        }
    }
}
