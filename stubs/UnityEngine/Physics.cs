// Stand-in for Unity's 3D physics (Rigidbody, Collider, SphereCollider, Collision, ContactPoint,
// Physics), written for this project. A step moves each body by its forces, gravity and velocity,
// then sends OnCollisionEnter, to both sides, for colliders whose world bounding boxes start to
// overlap while at least one of them belongs to a body. There is no contact solver: bodies pass
// through each other. Under finds the collider a line from the camera meets (the pointer's hover).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_UseGravity = true;

        private Vector3 _velocity;
        private Vector3 _force;

        public Rigidbody()
        {
            Physics.Hook();
        }

        /// <summary>A continuous force, applied at the next step.</summary>
        public void AddForce(Vector3 force) => _force += force;

        internal void Step(float dt, Vector3 gravity)
        {
            _velocity += ((m_UseGravity ? gravity : Vector3.zero) + _force / m_Mass) * dt;
            _force = Vector3.zero;
            transform.position += _velocity * dt;
        }
    }

    public abstract class Collider : Component
    {
        // The body the collider belongs to: on its own object or the nearest parent.
        internal Rigidbody Body => gameObject.GetComponentInParent<Rigidbody>();

        /// <summary>World-space axis-aligned box (min, max) of the shape.</summary>
        internal abstract (Vector3 min, Vector3 max) WorldBox();
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;

        internal override (Vector3 min, Vector3 max) WorldBox()
        {
            var scale = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            var extent = new Vector3(r, r, r);
            return (transform.position - extent, transform.position + extent);
        }
    }

    public struct ContactPoint
    {
        internal Vector3 Point;

        public Vector3 point => Point;
    }

    public class Collision
    {
        internal ContactPoint[] Contacts;

        public ContactPoint[] contacts => Contacts;
    }

    public static class Physics
    {
        private static bool _hooked;
        private static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void Hook()
        {
            if (_hooked)
            {
                return;
            }

            _hooked = true;
            Engine.FixedStep += () => Simulate(Time.fixedDeltaTime);
            Engine.Resetting += () =>
            {
                Touching.Clear();
                gravity = new Vector3(0f, -9.81f, 0f);
            };
        }

        private static void Simulate(float step)
        {
            foreach (Rigidbody body in Engine.FindObjects(typeof(Rigidbody), false).ToList())
            {
                body.Step(step, gravity);
            }

            var colliders = Engine.FindObjects(typeof(Collider), false).Cast<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    var boxA = a.WorldBox();
                    var boxB = b.WorldBox();
                    var min = new Vector3(Math.Max(boxA.min.x, boxB.min.x), Math.Max(boxA.min.y, boxB.min.y), Math.Max(boxA.min.z, boxB.min.z));
                    var max = new Vector3(Math.Min(boxA.max.x, boxB.max.x), Math.Min(boxA.max.y, boxB.max.y), Math.Min(boxA.max.z, boxB.max.z));
                    if (min.x > max.x || min.y > max.y || min.z > max.z || (a.Body == null && b.Body == null) || a.Body == b.Body && a.Body != null)
                    {
                        continue;
                    }

                    now.Add((a, b));
                    if (!Touching.Contains((a, b)))
                    {
                        var collision = new Collision {Contacts = new[] {new ContactPoint {Point = (min + max) / 2f}}};
                        Deliver(a, collision);
                        Deliver(b, collision);
                    }
                }
            }

            Touching.Clear();
            Touching.UnionWith(now);
        }

        /// <summary>The nearest collider on the line from one point through another, beyond the first; null when none.</summary>
        internal static Collider Under(Vector3 from, Vector3 through)
        {
            Collider nearest = null;
            float nearestEnter = float.MaxValue;
            var d = through - from;
            foreach (Collider collider in Engine.FindObjects(typeof(Collider), false))
            {
                var (min, max) = collider.WorldBox();
                float enter = 0f, exit = float.MaxValue;
                foreach (var (low, high, start, step) in new[] {(min.x, max.x, from.x, d.x), (min.y, max.y, from.y, d.y), (min.z, max.z, from.z, d.z)})
                {
                    float a = (low - start) / step, b = (high - start) / step;
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }

                if (enter <= exit && enter < nearestEnter)
                {
                    (nearest, nearestEnter) = (collider, enter);
                }
            }

            return nearest;
        }

        private static void Deliver(Collider own, Collision collision)
        {
            foreach (var behaviour in own.gameObject.GetComponents<MonoBehaviour>())
            {
                if (behaviour && own.gameObject.activeInHierarchy)
                {
                    Engine.SendMessage(behaviour, "OnCollisionEnter", collision);
                }
            }
        }
    }
}
