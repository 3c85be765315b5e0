// Stand-in for the Mobile Touch Camera asset's input (BitBenderGames.TouchInputController): the terminal has no drags or pinches, so its events never fire.
using System;
using UnityEngine;

namespace BitBenderGames
{
    public class TouchInputController : MonoBehaviour
    {
        public event Action<Vector3, bool> OnDragStart;

        public event Action<Vector3, Vector3> OnDragStop;

        public event Action<Vector3, Vector3, Vector3> OnDragUpdate;

        public event Action<Vector3, float> OnPinchStart;

        public event Action OnPinchStop;

        public event Action<PinchUpdateData> OnPinchUpdateExtended;
    }
}
