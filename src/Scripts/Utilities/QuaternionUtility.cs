/*
 * Clamps the rotation a quaternion holds around one axis, Y, X or Z, to a range in degrees. Each
 * method divides by w so that w becomes 1, reads the angle as twice the arctangent of the chosen
 * component, clamps it, and writes back the tangent of half the clamped angle. The other
 * components keep their divided values, and the result is not normalized.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public static class QuaternionUtility
    {
        public static Quaternion ClampAroundAxisY(this Quaternion q, float minY, float maxY)
        {
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1.0f;

            // For example, a 90 degree turn about Y has y/w = 1, so angleY = 2 × atan(1) = 90.
            // With a max of 60, y becomes tan(30°), about 0.577.
            float angleY = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.y);
            angleY = Mathf.Clamp(angleY, minY, maxY);
            q.y = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleY);

            return q;
        }
        public static Quaternion ClampAroundAxisX(this Quaternion q, float minX, float maxX)
        {
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1.0f;

            float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);
            angleX = Mathf.Clamp(angleX, minX, maxX);
            q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

            return q;
        }
        public static Quaternion ClampAroundAxisZ(this Quaternion q, float minZ, float maxZ)
        {
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1.0f;

            float angleZ = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.z);
            angleZ = Mathf.Clamp(angleZ, minZ, maxZ);
            q.z = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleZ);

            return q;
        }
    }
}
