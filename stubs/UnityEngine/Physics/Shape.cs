// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the world-space shape of a collider (capsule,
// oriented box or triangle mesh) with the ray/sphere casts and overlap tests that the physics queries use.
using System;

namespace UnityEngine
{
    internal enum ShapeKind
    {
        Capsule,
        Box,
        Mesh
    }

    internal struct Shape
    {
        private const float TOLERANCE = 1e-4f;

        internal ShapeKind Kind;
        internal Vector3 A;
        internal Vector3 B;
        internal float Radius;
        internal Vector3 Center;
        internal Quaternion Rotation;
        internal Vector3 HalfExtents;
        internal Vector3[] Vertices;
        internal int[] Triangles;

        internal static Shape Capsule(Vector3 a, Vector3 b, float radius)
            => new Shape { Kind = ShapeKind.Capsule, A = a, B = b, Radius = radius, Rotation = Quaternion.identity };

        internal static Shape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents)
            => new Shape { Kind = ShapeKind.Box, Center = center, Rotation = rotation, HalfExtents = halfExtents };

        internal static Shape Mesh(Vector3 center, Quaternion rotation, Vector3 halfExtents, Vector3[] vertices, int[] triangles)
            => new Shape { Kind = ShapeKind.Mesh, Center = center, Rotation = rotation, HalfExtents = halfExtents, Vertices = vertices, Triangles = triangles };

        internal Bounds WorldBounds()
        {
            switch (Kind)
            {
                case ShapeKind.Capsule:
                    var r = new Vector3(Radius, Radius, Radius);
                    var lo = Min(A, B) - r;
                    var hi = Max(A, B) + r;
                    return new Bounds((lo + hi) * 0.5f, hi - lo);
                case ShapeKind.Mesh when Vertices.Length > 0:
                    Vector3 min = Vertices[0], max = Vertices[0];
                    foreach (var v in Vertices)
                    {
                        min = Min(min, v);
                        max = Max(max, v);
                    }
                    return new Bounds((min + max) * 0.5f, max - min);
                default:
                    var ax = Rotation * new Vector3(HalfExtents.x, 0f, 0f);
                    var ay = Rotation * new Vector3(0f, HalfExtents.y, 0f);
                    var az = Rotation * new Vector3(0f, 0f, HalfExtents.z);
                    var extents = new Vector3(
                        MathF.Abs(ax.x) + MathF.Abs(ay.x) + MathF.Abs(az.x),
                        MathF.Abs(ax.y) + MathF.Abs(ay.y) + MathF.Abs(az.y),
                        MathF.Abs(ax.z) + MathF.Abs(ay.z) + MathF.Abs(az.z));
                    return new Bounds(Center, extents * 2f);
            }
        }

        // Casts a sphere of castRadius (0: a ray) from origin along the unit direction, against the shape inflated by
        // that radius. A shape that already holds the origin is not hit, nor a mesh face seen from behind.
        internal bool Cast(Vector3 origin, Vector3 direction, float castRadius, float maxDistance, out float distance, out Vector3 normal, out int triangle)
        {
            triangle = -1;
            switch (Kind)
            {
                case ShapeKind.Capsule:
                    return CastCapsule(origin, direction, Radius + castRadius, maxDistance, out distance, out normal);
                case ShapeKind.Box:
                    return CastBox(origin, direction, castRadius, maxDistance, out distance, out normal);
                default:
                    return CastMesh(origin, direction, castRadius, maxDistance, out distance, out normal, out triangle);
            }
        }

        private bool CastCapsule(Vector3 o, Vector3 d, float radius, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var offset = o - ClosestOnSegment(o, A, B);
            var away = offset.magnitude;
            if (away <= radius)
            {
                // Started inside: a hit only when touching the surface and moving in.
                if (away < radius - TOLERANCE || away < 1e-6f)
                {
                    return false;
                }
                normal = offset / away;
                return Vector3.Dot(d, normal) < 0f;
            }
            var best = float.PositiveInfinity;
            best = MathF.Min(best, RaySphere(o, d, A, radius));
            best = MathF.Min(best, RaySphere(o, d, B, radius));
            var ba = B - A;
            var length = ba.magnitude;
            if (length > 1e-6f)
            {
                var axis = ba / length;
                var oa = o - A;
                var dPerp = d - axis * Vector3.Dot(d, axis);
                var oPerp = oa - axis * Vector3.Dot(oa, axis);
                var a = Vector3.Dot(dPerp, dPerp);
                var b = Vector3.Dot(oPerp, dPerp);
                var c = Vector3.Dot(oPerp, oPerp) - radius * radius;
                var disc = b * b - a * c;
                if (a > 1e-12f && disc >= 0f)
                {
                    var t = (-b - MathF.Sqrt(disc)) / a;
                    var y = Vector3.Dot(oa + d * t, axis);
                    if (t >= 0f && y >= 0f && y <= length)
                    {
                        best = MathF.Min(best, t);
                    }
                }
            }
            if (float.IsPositiveInfinity(best) || best > maxDistance)
            {
                return false;
            }
            distance = best;
            var point = o + d * best;
            normal = (point - ClosestOnSegment(point, A, B)).normalized;
            return true;
        }

        private static float RaySphere(Vector3 o, Vector3 d, Vector3 center, float radius)
        {
            var oc = o - center;
            var b = Vector3.Dot(oc, d);
            var c = Vector3.Dot(oc, oc) - radius * radius;
            var disc = b * b - c;
            if (disc < 0f || (c > 0f && b > 0f))
            {
                return float.PositiveInfinity;
            }
            return MathF.Max(-b - MathF.Sqrt(disc), 0f);
        }

        private bool CastBox(Vector3 origin, Vector3 direction, float castRadius, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var inverse = Quaternion.Inverse(Rotation);
            var o = ToArray(inverse * (origin - Center));
            var d = ToArray(inverse * direction);
            // A sphere cast is tested against the box grown by the cast radius along each axis, so
            // its edges and corners stay square rather than rounded. A sphere passing near a
            // corner can therefore report a hit, or an earlier one, where Unity's exact sweep
            // would miss it or touch later.
            var h = ToArray(HalfExtents + new Vector3(castRadius, castRadius, castRadius));
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            var axis = -1;
            var sign = 0f;
            for (var i = 0; i < 3; i++)
            {
                if (MathF.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -h[i] || o[i] > h[i])
                    {
                        return false;
                    }
                    continue;
                }
                var t1 = (-h[i] - o[i]) / d[i];
                var t2 = (h[i] - o[i]) / d[i];
                var near = MathF.Min(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    axis = i;
                    sign = d[i] > 0f ? -1f : 1f;
                }
                tMax = MathF.Min(tMax, MathF.Max(t1, t2));
            }
            if (axis < 0 || tMin > tMax || tMax < 0f || tMin < -TOLERANCE || tMin > maxDistance)
            {
                return false;
            }
            distance = MathF.Max(tMin, 0f);
            var local = new float[3];
            local[axis] = sign;
            normal = Rotation * new Vector3(local[0], local[1], local[2]);
            return true;
        }

        private bool CastMesh(Vector3 o, Vector3 d, float castRadius, float maxDistance, out float distance, out Vector3 normal, out int triangle)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            triangle = -1;
            for (var i = 0; i + 2 < Triangles.Length; i += 3)
            {
                var v0 = Vertices[Triangles[i]];
                var v1 = Vertices[Triangles[i + 1]];
                var v2 = Vertices[Triangles[i + 2]];
                var n = Vector3.Cross(v1 - v0, v2 - v0);
                var area = n.magnitude;
                if (area < 1e-12f)
                {
                    continue;
                }
                n /= area;
                if (Vector3.Dot(n, d) >= 0f)
                {
                    continue;
                }
                // For a sphere cast, each front face is only moved out along its normal by the
                // cast radius, so contacts on a triangle's edges and corners are never tested. A
                // sphere that would first graze an edge gets a later hit or none, unlike Unity's
                // sphere cast against a mesh, which also finds edge contacts.
                var lift = n * castRadius;
                if (RayTriangle(o, d, v0 + lift, v1 + lift, v2 + lift, out var t) && t >= -TOLERANCE && t < distance)
                {
                    distance = MathF.Max(t, 0f);
                    normal = n;
                    triangle = i / 3;
                }
            }
            return triangle >= 0 && distance <= maxDistance;
        }

        private static bool RayTriangle(Vector3 o, Vector3 d, Vector3 v0, Vector3 v1, Vector3 v2, out float t)
        {
            t = 0f;
            var e1 = v1 - v0;
            var e2 = v2 - v0;
            var p = Vector3.Cross(d, e2);
            var det = Vector3.Dot(e1, p);
            if (MathF.Abs(det) < 1e-12f)
            {
                return false;
            }
            var inv = 1f / det;
            var s = o - v0;
            var u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f)
            {
                return false;
            }
            var q = Vector3.Cross(s, e1);
            var v = Vector3.Dot(d, q) * inv;
            if (v < 0f || u + v > 1f)
            {
                return false;
            }
            t = Vector3.Dot(e2, q) * inv;
            return true;
        }

        // Whether two shapes touch or overlap (a mesh counts as its oriented bounding box).
        internal static bool Overlap(in Shape a, in Shape b)
        {
            if (a.Kind == ShapeKind.Capsule && b.Kind == ShapeKind.Capsule)
            {
                return SegmentDistance(a.A, a.B, b) <= a.Radius + b.Radius;
            }
            if (a.Kind == ShapeKind.Capsule)
            {
                return SegmentDistance(a.A, a.B, b) <= a.Radius;
            }
            if (b.Kind == ShapeKind.Capsule)
            {
                return SegmentDistance(b.A, b.B, a) <= b.Radius;
            }
            return BoxesOverlap(a, b);
        }

        // The least distance from a segment to the core of a shape (its segment, or its box).
        private static float SegmentDistance(Vector3 p, Vector3 q, in Shape core)
        {
            if ((q - p).sqrMagnitude < 1e-12f)
            {
                return PointDistance(p, core);
            }
            // The distance from a point moving along the segment to a convex core is convex: ternary search.
            float lo = 0f, hi = 1f;
            for (var i = 0; i < 50 && hi - lo > 1e-7f; i++)
            {
                var m1 = lo + (hi - lo) / 3f;
                var m2 = hi - (hi - lo) / 3f;
                if (PointDistance(Vector3.Lerp(p, q, m1), core) <= PointDistance(Vector3.Lerp(p, q, m2), core))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            return MathF.Min(PointDistance(Vector3.Lerp(p, q, (lo + hi) * 0.5f), core), MathF.Min(PointDistance(p, core), PointDistance(q, core)));
        }

        private static float PointDistance(Vector3 point, in Shape core)
        {
            if (core.Kind == ShapeKind.Capsule)
            {
                return (point - ClosestOnSegment(point, core.A, core.B)).magnitude;
            }
            var local = Quaternion.Inverse(core.Rotation) * (point - core.Center);
            var h = core.HalfExtents;
            var clamped = new Vector3(Math.Clamp(local.x, -h.x, h.x), Math.Clamp(local.y, -h.y, h.y), Math.Clamp(local.z, -h.z, h.z));
            return (local - clamped).magnitude;
        }

        private static bool BoxesOverlap(in Shape a, in Shape b)
        {
            var axesA = new[] { a.Rotation * Vector3.right, a.Rotation * Vector3.up, a.Rotation * Vector3.forward };
            var axesB = new[] { b.Rotation * Vector3.right, b.Rotation * Vector3.up, b.Rotation * Vector3.forward };
            var ha = ToArray(a.HalfExtents);
            var hb = ToArray(b.HalfExtents);
            var between = b.Center - a.Center;
            bool Separated(Vector3 axis)
            {
                if (axis.sqrMagnitude < 1e-10f)
                {
                    return false;
                }
                float ra = 0f, rb = 0f;
                for (var i = 0; i < 3; i++)
                {
                    ra += ha[i] * MathF.Abs(Vector3.Dot(axesA[i], axis));
                    rb += hb[i] * MathF.Abs(Vector3.Dot(axesB[i], axis));
                }
                return MathF.Abs(Vector3.Dot(between, axis)) > ra + rb + TOLERANCE;
            }
            for (var i = 0; i < 3; i++)
            {
                if (Separated(axesA[i]) || Separated(axesB[i]))
                {
                    return false;
                }
            }
            foreach (var u in axesA)
            {
                foreach (var v in axesB)
                {
                    if (Separated(Vector3.Cross(u, v)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        internal static Vector3 ClosestOnSegment(Vector3 point, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            var lengthSq = ab.sqrMagnitude;
            if (lengthSq < 1e-12f)
            {
                return a;
            }
            var t = Math.Clamp(Vector3.Dot(point - a, ab) / lengthSq, 0f, 1f);
            return a + ab * t;
        }

        internal static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));

        internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));

        internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));

        private static float[] ToArray(Vector3 v) => new[] { v.x, v.y, v.z };
    }
}
