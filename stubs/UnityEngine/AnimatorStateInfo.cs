// Stand-in for UnityEngine.AnimatorStateInfo: the state that a StateMachineBehaviour message is about.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string _name;

        public AnimatorStateInfo(string name)
        {
            _name = name;
        }

        public bool IsName(string name)
        {
            return _name == name;
        }
    }
}
