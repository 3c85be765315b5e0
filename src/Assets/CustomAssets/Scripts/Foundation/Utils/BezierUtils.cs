using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public static class BezierUtils
    {
        private const int Segments = 10;

        /// <summary>
        /// The points of the quadratic Bezier curve from start through control to end, for a tween
        /// path.
        /// </summary>
        public static Vector3[] GetBeizerList(Vector3 start, Vector3 control, Vector3 end)
        {
            var points = new Vector3[Segments + 1];
            for (var i = 0; i <= Segments; i++)
            {
                var t = (float)i / Segments;
                points[i] = (1 - t) * (1 - t) * start + 2 * (1 - t) * t * control + t * t * end;
            }
            return points;
        }
    }
}
