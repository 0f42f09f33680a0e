// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): physics queries (ray and sphere casts against
// the enabled colliders of active objects) and the trigger messages sent once per frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        private const int DEFAULT_RAYCAST_LAYERS = ~(1 << 2);

        private static List<(Collider a, Collider b)> _overlaps = new List<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DEFAULT_RAYCAST_LAYERS)
            => Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DEFAULT_RAYCAST_LAYERS)
            => Cast(origin, MathF.Abs(radius), direction, out hitInfo, maxDistance, layerMask);

        private static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var length = direction.magnitude;
            if (length < 1e-9f || maxDistance < 0f || float.IsNaN(maxDistance))
            {
                return false;
            }
            var dir = direction / length;
            var found = false;
            foreach (var collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || !collider.TryGetShape(out var shape))
                {
                    continue;
                }
                var limit = found ? hitInfo.distance : maxDistance;
                if (shape.Cast(origin, dir, radius, limit, out var distance, out var normal, out var triangle) && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit
                    {
                        collider = collider,
                        distance = distance,
                        normal = normal,
                        point = origin + dir * distance - normal * radius,
                        triangleIndex = triangle
                    };
                }
            }
            return found;
        }

        // The enabled colliders of active objects, in creation order.
        internal static List<Collider> LiveColliders()
        {
            var colliders = new List<Collider>();
            foreach (var go in GameObject.All)
            {
                if (Object.IsNull(go) || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var component in go.Components)
                {
                    if (component is Collider collider && collider.IsLive)
                    {
                        colliders.Add(collider);
                    }
                }
            }
            return colliders;
        }

        internal static void Step()
        {
            var live = LiveColliders();
            var current = new List<(Collider a, Collider b)>();
            var currentKeys = new HashSet<(int, int)>();
            var shapes = new Dictionary<int, (bool ok, Shape shape, Bounds bounds)>();
            (bool ok, Shape shape, Bounds bounds) ShapeOf(Collider c)
            {
                if (!shapes.TryGetValue(c.GetInstanceID(), out var entry))
                {
                    entry.ok = c.TryGetShape(out entry.shape);
                    entry.bounds = entry.ok ? entry.shape.WorldBounds() : default;
                    shapes[c.GetInstanceID()] = entry;
                }
                return entry;
            }
            foreach (var controller in live.OfType<CharacterController>())
            {
                foreach (var other in live)
                {
                    if (!CanTrigger(controller, other) || currentKeys.Contains(Key((controller, other))))
                    {
                        continue;
                    }
                    var a = ShapeOf(controller);
                    var b = ShapeOf(other);
                    if (a.ok && b.ok && BoundsTouch(a.bounds, b.bounds) && Shape.Overlap(a.shape, b.shape))
                    {
                        var pair = other.isTrigger ? (other, (Collider)controller) : ((Collider)controller, other);
                        current.Add(pair);
                        currentKeys.Add(Key(pair));
                    }
                }
            }
            var previous = _overlaps;
            _overlaps = current;
            var previousKeys = new HashSet<(int, int)>(previous.Select(Key));
            foreach (var pair in previous.Where(p => !currentKeys.Contains(Key(p))))
            {
                SendBoth(pair, "OnTriggerExit");
            }
            foreach (var pair in current)
            {
                SendBoth(pair, previousKeys.Contains(Key(pair)) ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        // As in Unity, a trigger meets another collider only when one of the two is a moving body: here a
        // CharacterController (there is no Rigidbody). Static colliders touching each other send nothing.
        private static bool CanTrigger(Collider a, Collider b)
            => (a.isTrigger || b.isTrigger) && (a is CharacterController || b is CharacterController) && !ReferenceEquals(a, b)
               && !ReferenceEquals(a.gameObject, b.gameObject);

        private static (int, int) Key((Collider a, Collider b) pair)
        {
            int x = pair.a.GetInstanceID(), y = pair.b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        private static bool BoundsTouch(Bounds a, Bounds b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
        }

        private static void SendBoth((Collider a, Collider b) pair, string message)
        {
            Send(pair.a, message, pair.b);
            Send(pair.b, message, pair.a);
        }

        // As in Unity, trigger messages reach every script of the collider's object, disabled ones too.
        private static void Send(Collider self, string message, Collider other)
        {
            if (Object.IsNull(self) || Object.IsNull(self.gameObject) || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var component in self.gameObject.Components.ToArray())
            {
                if (component is Behaviour behaviour && !Object.IsNull(behaviour) && self.gameObject.activeInHierarchy)
                {
                    Messages.Send(behaviour, message, other);
                }
            }
        }

        /// <summary>Forgets the trigger overlaps of the previous frames.</summary>
        internal static void ResetState()
        {
            _overlaps = new List<(Collider, Collider)>();
        }
    }
}
