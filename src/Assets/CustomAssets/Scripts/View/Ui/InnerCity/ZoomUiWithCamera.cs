/*
 * Scales this UI element every frame between MinSize and MaxSize from the zoom rate of the main
 * camera's height controller.
 */
using Assets.CustomAssets.Scripts.View.CameraView;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.InnerCity
{
    public class ZoomUiWithCamera : MonoBehaviour
    {
        [SerializeField] protected float MinSize;
        [SerializeField] protected float MaxSize;
        protected void Update()
        {
            var cam = Camera.main;
            if (cam != null)
            {
                var changer =
                    cam.gameObject
                        .GetComponent<CameraHeightChangeController>();
                if (changer != null)
                {
                    // Linear in the inverse zoom rate: rate 0 gives MaxSize and rate 1 gives
                    // MinSize. With Min 0.5, Max 1.5 and rate 0.25, the scale is 1 × 0.75 + 0.5 =
                    // 1.25.
                    var curSize = (MaxSize-MinSize) * (1f-changer.CurZoomRate) + MinSize;
                    gameObject.GetComponent<RectTransform>().localScale = new Vector3(curSize, curSize, curSize);
                }
            }
        }
    }
}
