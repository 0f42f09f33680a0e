/*
 * Orders points by signed angle around an up axis, measured from a forward direction at an origin,
 * smallest angle first. Transforms compare by position, and null transforms sort before non-null
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;

//behaviour matches 'transform.right' && 'transform.InverseTransformPoint' based systems
public class DirectionComparer : IComparer<Vector3>, IComparer<Transform>
{
    private Vector3 _origin;
    private Vector3 _up;
    private Vector3 _forward;

    public DirectionComparer(Transform origin)
    {
        _origin = origin.position;
        _up = origin.up;
        _forward = origin.forward;
    }

    public DirectionComparer(Vector3 origin, Vector3 up)
    {
        _origin = origin;
        _up = up;
        // Rotates world forward by the rotation that takes world up onto up, giving a forward at
        // right angles to the given up.
        _forward = Quaternion.FromToRotation(Vector3.up, up) * Vector3.forward;
    }

    public int Compare(Vector3 x, Vector3 y)
    {
        Vector3 compareStart = x - _origin;
        Vector3 compareEnd = y - _origin;
        // This is angle(y) minus angle(x), each in -180 to 180. A point to the right is at +90 and
        // one to the left at -90. For x right and y left the result is -180, so x sorts after y
        // and left comes before right.
        float orientedResult = Vector3.SignedAngle(_forward, compareEnd, _up) - Vector3.SignedAngle(_forward, compareStart, _up);

        if (orientedResult < 0)
        {
            return 1;
        }
        else if (orientedResult > 0)
        {
            return -1;
        }

        return 0;
    }

    public int Compare(Transform x, Transform y)
    {
        bool aIsNull = x == null;
        bool bIsNull = y == null;
        // One null: the null one sorts first, returning -1 or 1. Both null: equal.
        if (aIsNull || bIsNull)
        {
            if (!aIsNull || !bIsNull)
            {
                if (!aIsNull)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }
        return Compare(x.position, y.position);
    }
}
