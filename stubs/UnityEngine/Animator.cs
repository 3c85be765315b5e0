// Stand-in for UnityEngine.Animator: no playback; keeps the parameters that the code sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return _parameters.TryGetValue(name, out var value) && value is bool b && b;
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return _parameters.TryGetValue(name, out var value) && value is int i ? i : 0;
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return _parameters.TryGetValue(name, out var value) && value is float f ? f : 0f;
        }

        // A trigger stays set until a state would consume it; with no state machine it stays set.
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
        }
    }
}
