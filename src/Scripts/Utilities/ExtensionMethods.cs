using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns the axis index of the largest component: 0 for x, 1 for y, 2 for z. Ties favour
        /// the later axis. For example, (3, 3, 1) gives 1 and (5, 2, 5) gives 2.
        /// </summary>
        public static int GetLargestDimension(this Vector3 v)
        {
            // Is x greater than y
            if (v.x > v.y)
            {
                // Is x less than z
                if (v.x <= v.z)
                {
                    return 2;
                }
                else
                    return 0;
            }
            // Y is greater than x
            else
            {
                // Is y less than z;
                if (v.y <= v.z)
                {
                    return 2;
                }
                else
                    return 1;
            }
        }

        /// <summary>
        /// Out-of-range indices are clamped instead of throwing. On a 3-element array, -2 gives
        /// a[0] and 7 gives a[2]. An empty array gives default(T).
        /// </summary>
        public static T GetSelectionSafe<T>(this T[] a, int index)
        {
            if (a.Length == 0)
                return default(T);

            var i = Mathf.Clamp(index, 0, a.Length - 1);
            return a[i];
        }

        /// <summary>
        /// Often times a List's order changes during runtime
        /// This method allows for nulls
        /// </summary>
        /// <param name="a">List</param>
        public static T GetRandomSelection<T>(this List<T> a)
        {
            if (a == null || a.Count <= 0)
                return default(T);

            // The int overload of Random.Range excludes the max, so the index is always valid.
            int index = Random.Range(0, a.Count);
            return a[index];
        }

        /// <summary>
        /// Fixed arrays (arrays that dont have asset references that constantly change)
        /// Dont change order so no need to remove nulls
        /// </summary>
        public static T GetRandomSelection<T>(this T[] a)
        {
            if (a == null || a.Length == 0)
                return default(T);

            int index = Random.Range(0, a.Length);
            return a[index];
        }

        // Won't return the same value as the previous index
        public static T GetRandomSelection<T>(this T[] a, ref int previousIndex)
        {
            if (a == null || a.Length == 0)
                return default(T);

            // A repeat is replaced by the preceding element, wrapping at the start. With 4
            // elements and previousIndex 0, a roll of 0 becomes 3. With one element index 0 is
            // returned every time.
            int index = Random.Range(0, a.Length);

            // If our index is the same as our cached index
            // then get the next previous
            if(index == previousIndex)
            {
                index--;
                if (index < 0)
                {
                    index = a.Length - 1;
                }
            }

            // Store our new previous index
            previousIndex = index;
            return a[index];
        }

        /// <summary>
        /// ignore the y component
        /// </summary>
        public static Vector3 XOZ(this Vector3 v)
        {
            return new Vector3(v.x, 0, v.z);
        }

        public static Vector2 XZ(this Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        public static float GetRandomBetween(this Vector2 v)
        {
            // x is the minimum and y the maximum. The float overload of Random.Range can return
            // either end.
            return Random.Range(v.x, v.y);
        }

        public static float Abs(this float f)
        {
            return Mathf.Abs(f);
        }

        public static Vector3 GetRight(this Vector3 v, Vector3 up)
        {
            // Both inputs are normalized, so the length is the sine of the angle between them.
            // Parallel inputs give the zero vector.
            return Vector3.Cross(v.normalized, up.normalized);
        }

        /// <summary>
        /// uses the transform parent to get the full path starting from the game object
        /// </summary>
        public static string FullPath(this GameObject g)
        {
            // Recurses up to the root, and the result always starts with '/'. A child 'Arm' under
            // root 'Body' gives '/Body/Arm'.
            var completeString = new System.Text.StringBuilder();
            // Insert the Go we start from
            completeString.Insert(0, g.name);
            if (g.transform.parent != null)
            {
                completeString.Insert(0, "/");
                completeString.Insert(0, FullPath(g.transform.parent.gameObject));
            }
            else
            {
                completeString.Insert(0, "/");
            }
            return completeString.ToString();
        }
        /// <summary>
        /// uses the transform parent to get the full name with the transform parent and scene
        /// </summary>
        public static string FullName(this GameObject g)
        {
            // Like FullPath, but the root is prefixed with its scene name. 'Arm' under root 'Body'
            // in scene 'Main' gives 'Main/Body/Arm'.
            var completeString = new System.Text.StringBuilder();
            // Insert the Go we start from
            completeString.Insert(0, g.name);
            if (g.transform.parent != null)
            {
                completeString.Insert(0, "/");
                completeString.Insert(0, FullName(g.transform.parent.gameObject));
            }
            else
            {
                completeString.Insert(0, "/");
                completeString.Insert(0, g.scene.name);
            }
            return completeString.ToString();
        }

        /// <summary>
        /// Using viewport rect makes it possible to grab corners and other frustum positions
        /// </summary>
        /// <param name="c">Camera</param>
        /// <param name="distanceFromCamera">Our distance from the farpoint near point</param>
        public static Vector3[] GetFrustumCorners(this Camera c, float distanceFromCamera)
        {
            // Corners come back bottom-left, top-left, top-right, bottom-right. FrustumPoint
            // values 0 to 3 are used directly as these indices.
            var corners = new Vector3[4];
            //calculate corners without worldspace
            c.CalculateFrustumCorners(Utility.ViewportRect, distanceFromCamera, Camera.MonoOrStereoscopicEye.Mono, corners);

            // To worldespace each corner position of the viewport rect while converting to global positions
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = c.transform.TransformPoint(corners[i]);
            }

            return corners;
        }

        /// <summary>
        /// Using viewport rect makes it possible to grab corners and other frustum positions
        /// </summary>
        /// <param name="c">Camera</param>
        /// <param name="distanceFromCamera">Our distance from the farpoint near point</param>
        public static Vector3[] GetFrustumCorners(this Camera c, float distanceFromCamera, params FrustumPoint[] points)
        {
            var corners = GetFrustumCorners(c, distanceFromCamera);

            var newPoints = new Vector3[points.Length];

            for (int i = 0; i < points.Length; i++)
            {
                newPoints[i] = GetFrustumCorner(corners, points[i]);
            }

            return newPoints;
        }

        public static Vector3 GetFrustumCorner(this Camera c, float distanceFromCamera, FrustumPoint point)
        {
            return GetFrustumCorner(GetFrustumCorners(c, distanceFromCamera), point);
        }

        private static Vector3 GetFrustumCorner(Vector3[] corners, FrustumPoint point)
        {
            switch (point)
            {
                case FrustumPoint.BottomLeft:
                case FrustumPoint.TopLeft:
                case FrustumPoint.TopRight:
                case FrustumPoint.BottomRight:
                    // The first four enum values are the corner array indices.
                    return corners[(int)point];
                case FrustumPoint.TopCenter:
                    var posOne = corners[1];
                    var posTwo = corners[2];
                    return posOne + (posTwo - posOne) * .5f;
                case FrustumPoint.MiddleRight:
                    var posThree = corners[3];
                    var posFour = corners[2];
                    return posThree + (posFour - posThree) * .5f;
                case FrustumPoint.MiddleCenter:
                    var posFive = GetFrustumCorner(corners, FrustumPoint.MiddleLeft);
                    var posSix = GetFrustumCorner(corners, FrustumPoint.MiddleRight);
                    // The centre is the midpoint between the left and right edge midpoints.
                    return posFive + ((posSix - posFive) * .5f);
                case FrustumPoint.MiddleLeft:
                    var posSeven = corners[0];
                    var posEight = corners[1];
                    return posSeven + ((posEight - posSeven) * .5f);
                case FrustumPoint.BottomCenter:
                    var posNine = corners[0];
                    var posTen = corners[3];
                    return posNine + ((posTen - posNine) * .5f);
                           
            }

            // Values outside the enum give the zero vector.
            return Vector3.zero;
        }

        /// <summary>
        /// Order matters, because the first four members are cast to corner indices.
        /// </summary>
        public enum FrustumPoint
        {
            BottomLeft,
            TopLeft,
            TopRight,
            BottomRight,
            TopCenter,
            MiddleRight,
            MiddleCenter,
            MiddleLeft,
            BottomCenter,
        }
    }
}
