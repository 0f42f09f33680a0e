/*
 * A chain of cubic Bezier segments in local space, evaluated by one parameter t from 0 to 1 and
 * returned in world space, with a coarse-to-fine search for the t nearest to a world point.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Curves
{
    public class BezierSpline : MonoBehaviour
    {
        [Tooltip("Cubic Bezier segments in local space: 3n+1 points, each segment shares its end point with the next.")]
        [SerializeField] private Vector3[] _points = { Vector3.zero, Vector3.right, Vector3.right * 2f, Vector3.right * 3f };

        private const int REFINE_PASSES = 2;

        public int CurveCount => (_points.Length - 1) / 3;

        public Vector3 GetPoint(float t)
        {
            int i;
            if (t >= 1f)
            {
                t = 1f;
                i = _points.Length - 4;
            }
            else
            {
                // With two curves, t = 0.6 becomes 1.2, which gives segment 1 at local t 0.2,
                // starting at point index 3.
                t = Mathf.Clamp01(t) * CurveCount;
                i = (int)t;
                t -= i;
                i *= 3;
            }

            float u = 1f - t;
            Vector3 point = u * u * u * _points[i] + 3f * u * u * t * _points[i + 1] + 3f * u * t * t * _points[i + 2] + t * t * t * _points[i + 3];
            return transform.TransformPoint(point);
        }

        public Vector3 GetClosestPointOnSpline(Vector3 worldPos, ref float t, int steps, float nearAdjust = 1f)
        {
            // The search window is nearAdjust on each side of the given t; the default of 1 covers
            // the whole spline.
            float from = Mathf.Clamp01(t - nearAdjust);
            float to = Mathf.Clamp01(t + nearAdjust);
            float closestT = t;
            float closestDistance = float.MaxValue;

            for (int pass = 0; pass <= REFINE_PASSES; pass++)
            {
                for (int i = 0; i <= steps; i++)
                {
                    float sampleT = Mathf.Lerp(from, to, (float)i / steps);
                    float distance = (GetPoint(sampleT) - worldPos).sqrMagnitude;
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestT = sampleT;
                    }
                }

                // Passes 0 to 2 narrow the window to one step on each side of the best sample, and
                // t is returned through ref so the next search can start near it.
                float stepSize = (to - from) / steps;
                from = Mathf.Clamp01(closestT - stepSize);
                to = Mathf.Clamp01(closestT + stepSize);
            }

            t = closestT;
            return GetPoint(t);
        }
    }
}
