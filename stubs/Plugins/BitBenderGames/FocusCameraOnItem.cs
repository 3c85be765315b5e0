// Stand-in for the Mobile Touch Camera asset's focus (BitBenderGames.FocusCameraOnItem): moves the camera at once, without the asset's glide, so that the target is under the screen's centre.
using UnityEngine;

namespace BitBenderGames
{
    public class FocusCameraOnItem : MonoBehaviour
    {
        public void FocusCameraOnTarget(Vector3 targetPosition)
        {
            var centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            var ground = GetComponent<MobileTouchCamera>().GetIntersectionPoint(GetComponent<Camera>().ScreenPointToRay(centre));
            transform.position += targetPosition - ground;
        }
    }
}
