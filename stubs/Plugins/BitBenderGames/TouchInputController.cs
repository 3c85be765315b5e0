// Stand-in for the touch camera plug-in's BitBenderGames.TouchInputController: the input events of a camera.
using UnityEngine;

namespace BitBenderGames
{
    public class TouchInputController : MonoBehaviour
    {
        public delegate void InputClickDelegate(Vector3 clickPosition, bool isDoubleClick, bool isLongTap);

        public event InputClickDelegate OnInputClick;
    }
}
