// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): CharacterController, an upright capsule that
// Move slides along the solid colliders it meets, keeping its velocity and whether it stands on something.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private const float CONTACT_OFFSET = 0.001f;
        private const int MAX_SLIDES = 4;

        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private float m_SlopeLimit = 45f;
        [SerializeField] private float m_StepOffset = 0.3f;

        public Vector3 velocity { get; private set; }

        public bool isGrounded { get; private set; }

        internal override bool TryGetShape(out Shape shape)
        {
            var t = transform;
            var s = t.lossyScale;
            shape = CapsuleCollider.CapsuleShape(t.TransformPoint(m_Center), Vector3.up, m_Radius * MaxAbs(s.x, s.z), m_Height * MathF.Abs(s.y));
            return true;
        }

        // Moves by motion, stopping at and sliding along the solid colliders in the way (not triggers, not the
        // character's own hierarchy); isGrounded tells whether something below held it.
        public void Move(Vector3 motion)
        {
            if (!IsLive || !TryGetShape(out var capsule))
            {
                return;
            }
            var self = transform;
            var mover = new Mover { Capsule = capsule, CosSlope = MathF.Cos(Math.Clamp(m_SlopeLimit, 0f, 90f) * MathF.PI / 180f) };
            foreach (var collider in Physics.LiveColliders())
            {
                if (!collider.isTrigger && !collider.transform.IsChildOf(self) && collider.TryGetShape(out var shape))
                {
                    mover.Blockers.Add(shape);
                }
            }
            // As a character controller does: up, then along the ground (climbing walkable slopes and steps, sliding
            // along walls), then down, where a walkable surface stops the fall without sliding.
            if (motion.y > 0f)
            {
                mover.Sweep(new Vector3(0f, motion.y, 0f), out _);
            }
            var side = new Vector3(motion.x, 0f, motion.z);
            var stepped = false;
            for (var i = 0; i < MAX_SLIDES && side.sqrMagnitude > 1e-12f; i++)
            {
                if (!mover.Sweep(side, out var normal, out side))
                {
                    break;
                }
                if (normal.y >= mover.CosSlope)
                {
                    mover.Grounded = true;
                }
                else
                {
                    if (!stepped && m_StepOffset > 0f && mover.TryStep(ref side, m_StepOffset))
                    {
                        stepped = true;
                        continue;
                    }
                    normal = new Vector3(normal.x, 0f, normal.z);
                    normal = normal.sqrMagnitude > 1e-12f ? normal / normal.magnitude : Vector3.zero;
                }
                side -= normal * MathF.Min(Vector3.Dot(side, normal), 0f);
            }
            if (motion.y < 0f && mover.Sweep(new Vector3(0f, motion.y, 0f), out var ground) && ground.y > 0.1f)
            {
                mover.Grounded = true;
            }
            self.position += mover.Offset;
            isGrounded = mover.Grounded;
            velocity = Time.deltaTime > 0f ? mover.Offset / Time.deltaTime : Vector3.zero;
        }

        private sealed class Mover
        {
            internal readonly List<Shape> Blockers = new List<Shape>();
            internal Shape Capsule;
            internal float CosSlope;
            internal Vector3 Offset;
            internal bool Grounded;

            internal bool Sweep(Vector3 motion, out Vector3 normal) => Sweep(motion, out normal, out _);

            // Moves the offset along motion up to the first contact; left is the part of motion not travelled.
            internal bool Sweep(Vector3 motion, out Vector3 normal, out Vector3 left)
            {
                left = Vector3.zero;
                var length = motion.magnitude;
                if (length < 1e-9f)
                {
                    normal = Vector3.zero;
                    return false;
                }
                var dir = motion / length;
                if (!CharacterController.Sweep(Capsule, Offset, dir, length + CONTACT_OFFSET, Blockers, out var distance, out normal))
                {
                    Offset += motion;
                    return false;
                }
                var travel = Math.Clamp(distance - CONTACT_OFFSET, 0f, length);
                Offset += dir * travel;
                left = dir * (length - travel);
                return true;
            }

            // Climbs an obstacle no higher than the step offset: up, along, then down onto a walkable top.
            internal bool TryStep(ref Vector3 side, float stepOffset)
            {
                var before = Offset;
                var wasGrounded = Grounded;
                Sweep(new Vector3(0f, stepOffset, 0f), out _);
                var lift = Offset.y - before.y;
                var raised = Offset;
                Sweep(side, out _, out var left);
                var advance = new Vector3(Offset.x - raised.x, 0f, Offset.z - raised.z);
                if (lift > 1e-4f && advance.sqrMagnitude > 1e-8f && Sweep(new Vector3(0f, -lift, 0f), out var top) && top.y >= CosSlope)
                {
                    side = left;
                    Grounded = true;
                    return true;
                }
                Offset = before;
                Grounded = wasGrounded;
                return false;
            }
        }

        // Sweeps the capsule as spheres spaced along its axis, no further apart than its radius.
        internal static bool Sweep(Shape capsule, Vector3 offset, Vector3 dir, float maxDistance, List<Shape> blockers, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            var span = (capsule.B - capsule.A).magnitude;
            var samples = capsule.Radius > 1e-6f ? Math.Min((int)MathF.Ceiling(span / capsule.Radius), 64) + 1 : 2;
            foreach (var blocker in blockers)
            {
                for (var s = 0; s < samples; s++)
                {
                    var origin = Vector3.Lerp(capsule.A, capsule.B, samples > 1 ? s / (float)(samples - 1) : 0f) + offset;
                    if (blocker.Cast(origin, dir, capsule.Radius, MathF.Min(maxDistance, distance), out var d, out var n, out _) && d < distance)
                    {
                        distance = d;
                        normal = n;
                    }
                }
            }
            return !float.IsPositiveInfinity(distance);
        }
    }
}
