// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, BoxCollider2D, CircleCollider2D,
// Collision2D, ContactPoint2D, PhysicsMaterial2D, Joint2D, WheelJoint2D, HingeJoint2D, JointMotor2D,
// JointSuspension2D, Physics2D), written for this project. Bodies hold their values; a step moves
// dynamic bodies by their forces, gravity and velocity and kinematic ones to their MovePosition
// target, holds each body on an enabled joint at its anchor on the connected body, pushes dynamic
// bodies (with what is jointed to them) out of the solid (static or kinematic) colliders they
// overlap, taking away their velocity into the surface, and pushes overlapping dynamic bodies apart
// (the overlap shared by their masses, their closing speed along it taken away), then reports
// trigger and collision enter/exit for colliders whose world bounding boxes start or stop
// overlapping, a collision's relative velocity being the bodies' velocities as they met. Joints
// never break.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    /// <summary>
    /// This is empty, while Unity's PhysicsMaterial2D carries friction and bounciness; the step
    /// below neither bounces nor applies friction, whatever a collider's sharedMaterial is.
    /// </summary>
    public class PhysicsMaterial2D : Object
    {
    }

    public sealed class Rigidbody2D : Component
    {
        private const float LinearSleepTolerance = 0.01f;
        private const float AngularSleepTolerance = 2f;
        private const float TimeToSleep = 0.5f;

        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_GravityScale = 1f;

        private Vector2 _velocity;
        private float _angularVelocity;
        private Vector2 _force;
        private float _torque;
        private Vector2? _moveTarget;
        private float _sleepTime;

        // The velocity the last step moved the body with (a kinematic body moved by MovePosition included).
        internal Vector2 StepVelocity;

        public Rigidbody2D()
        {
            Physics2D.Hook();
        }

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set
            {
                m_BodyType = value;
                WakeUp();
            }
        }

        public bool simulated
        {
            get => m_Simulated;
            set
            {
                m_Simulated = value;
                WakeUp();
            }
        }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = Math.Max(value, 0.0001f);
        }

        public float drag
        {
            get => m_LinearDrag;
            set => m_LinearDrag = Math.Max(value, 0f);
        }

        public Vector2 velocity
        {
            get => _velocity;
            set
            {
                _velocity = value;
                WakeUp();
            }
        }

        public Vector2 position => transform.position;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic || !m_Simulated)
            {
                return;
            }

            if (mode == ForceMode2D.Impulse)
            {
                _velocity += force / m_Mass;
            }
            else
            {
                _force += force;
            }

            WakeUp();
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            var r = position - this.position;
            AddTorqueRadians(r.x * force.y - r.y * force.x, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) => AddTorqueRadians(torque, mode);

        private void AddTorqueRadians(float torque, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic || !m_Simulated)
            {
                return;
            }

            if (mode == ForceMode2D.Impulse)
            {
                _angularVelocity += torque / Inertia() * Mathf.Rad2Deg;
            }
            else
            {
                _torque += torque;
            }

            WakeUp();
        }

        // Rotational inertia of a box with the extent of the body's colliders (a unit radius when it has none).
        private float Inertia()
        {
            var extent = Physics2D.ExtentOf(this);
            float inertia = m_Mass * (extent.x * extent.x + extent.y * extent.y) / 12f;
            return inertia > 1e-6f ? inertia : m_Mass;
        }

        /// <summary>Takes effect at the next simulation step.</summary>
        public void MovePosition(Vector2 position)
        {
            _moveTarget = position;
            WakeUp();
        }

        /// <summary>
        /// Sleep here only changes what this reports: Step still moves a body that counts as
        /// asleep, whereas Unity leaves a sleeping body out of the simulation until something wakes
        /// it.
        /// </summary>
        public bool IsSleeping() => !m_Simulated || m_BodyType == RigidbodyType2D.Static || _sleepTime >= TimeToSleep;

        internal void WakeUp() => _sleepTime = 0f;

        // The velocity a joint or a contact leaves the body with (it does not wake the body).
        internal void Carry(Vector2 velocity) => _velocity = velocity;

        internal void Step(float dt, Vector2 gravity)
        {
            var start = position;
            var target = _moveTarget;
            _moveTarget = null;
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static)
            {
                _force = Vector2.zero;
                _torque = 0f;
                StepVelocity = Vector2.zero;
                return;
            }

            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                _velocity += (gravity * m_GravityScale + _force / m_Mass) * dt;
                _velocity *= 1f / (1f + dt * m_LinearDrag);
                if (_torque != 0f)
                {
                    _angularVelocity += _torque / Inertia() * Mathf.Rad2Deg * dt;
                }

                _angularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }

            _force = Vector2.zero;
            _torque = 0f;
            var end = target ?? start + _velocity * dt;
            if (end != start)
            {
                transform.position = new Vector3(end.x, end.y, transform.position.z);
            }

            if (_angularVelocity != 0f)
            {
                transform.Rotate(new Vector3(0f, 0f, _angularVelocity * dt), Space.World);
            }

            StepVelocity = dt > 0f ? (end - start) / dt : _velocity;
        }

        // After the contacts are solved: a body that stays slow long enough falls asleep.
        internal void Settle(float dt)
        {
            bool slow = _velocity.sqrMagnitude < LinearSleepTolerance * LinearSleepTolerance && StepVelocity.sqrMagnitude < LinearSleepTolerance * LinearSleepTolerance &&
                        Math.Abs(_angularVelocity) < AngularSleepTolerance;
            _sleepTime = slow ? _sleepTime + dt : 0f;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private PhysicsMaterial2D m_Material;

        protected Collider2D()
        {
            Physics2D.Hook();
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        public Vector2 offset
        {
            get => m_Offset;
            set => m_Offset = value;
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get => m_Material;
            set => m_Material = value;
        }

        // The body the collider belongs to: on its own object or the nearest parent.
        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }

                return null;
            }
        }

        /// <summary>World-space axis-aligned box (min, max) of the shape.</summary>
        internal abstract (Vector2 min, Vector2 max) WorldBox();

        /// <summary>The shape in world space: a turned box (center, axes, half sizes) or a circle (center, radius).</summary>
        internal abstract Physics2D.Shape WorldShape();

        internal (Vector2 min, Vector2 max) BoxOfLocalRect(Vector2 center, Vector2 size)
        {
            var half = size / 2f;
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var corner in new[] {new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(-1f, 1f), new Vector2(1f, 1f)})
            {
                Vector2 p = transform.TransformPoint(new Vector3(center.x + corner.x * half.x, center.y + corner.y * half.y, 0f));
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }

            return (min, max);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override (Vector2 min, Vector2 max) WorldBox() => BoxOfLocalRect(offset, m_Size);

        internal override Physics2D.Shape WorldShape()
        {
            var scale = transform.lossyScale;
            return new Physics2D.Shape
            {
                Center = transform.TransformPoint(offset), AxisX = ((Vector2)transform.right).normalized, AxisY = ((Vector2)transform.up).normalized,
                Half = new Vector2(m_Size.x * Math.Abs(scale.x), m_Size.y * Math.Abs(scale.y)) / 2f
            };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override (Vector2 min, Vector2 max) WorldBox()
        {
            Vector2 center = transform.TransformPoint(offset);
            var scale = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return (center - new Vector2(r, r), center + new Vector2(r, r));
        }

        internal override Physics2D.Shape WorldShape()
        {
            var box = WorldBox();
            return new Physics2D.Shape {Center = (box.min + box.max) / 2f, Radius = (box.max.x - box.min.x) / 2f, IsCircle = true};
        }
    }

    public struct ContactPoint2D
    {
        internal Vector2 Point;
        internal Rigidbody2D OwnBody;

        public Vector2 point => Point;

        /// <summary>The body of the collider receiving the callback.</summary>
        public Rigidbody2D otherRigidbody => OwnBody;
    }

    /// <summary>What a collider receives: collider is the other one, a contact's otherRigidbody its own (Unity's naming).</summary>
    public class Collision2D
    {
        /// <summary>
        /// Only collider, relativeVelocity and contacts exist here; Unity's Collision2D also offers
        /// otherCollider, rigidbody, otherRigidbody, gameObject, contactCount and GetContact.
        /// </summary>
        internal Collider2D Other;
        internal Vector2 RelativeVelocity;
        internal ContactPoint2D[] Contacts = Array.Empty<ContactPoint2D>();

        public Collider2D collider => Other;
        public Vector2 relativeVelocity => RelativeVelocity;
        public ContactPoint2D[] contacts => Contacts;
    }

    /// <summary>
    /// Only motorSpeed exists here; Unity's JointMotor2D also has maxMotorTorque.
    /// </summary>
    public struct JointMotor2D
    {
        [SerializeField] private float m_MotorSpeed;

        public float motorSpeed
        {
            get => m_MotorSpeed;
            set => m_MotorSpeed = value;
        }
    }

    public struct JointSuspension2D
    {
        [SerializeField] private float m_DampingRatio;
        [SerializeField] private float m_Frequency;

        public float dampingRatio
        {
            get => m_DampingRatio;
            set => m_DampingRatio = value;
        }

        public float frequency
        {
            get => m_Frequency;
            set => m_Frequency = value;
        }
    }

    // A joint holds its body at the connected anchor of the connected body while it is enabled (no
    // motor, suspension or limits act); joints never break, so OnJointBreak2D is never sent.
    public class Joint2D : Behaviour
    {
        [SerializeField] private Rigidbody2D m_ConnectedRigidBody;
        [SerializeField] private float m_BreakForce = float.PositiveInfinity;
        [SerializeField] private float m_BreakTorque = float.PositiveInfinity;

        public float breakForce
        {
            get => m_BreakForce;
            set => m_BreakForce = value;
        }

        public float breakTorque
        {
            get => m_BreakTorque;
            set => m_BreakTorque = value;
        }

        // Holds the body on this object with its origin at the connected anchor, moving as the connected body does.
        internal void Hold()
        {
            var body = GetComponent<Rigidbody2D>();
            if (!enabled || !gameObject.activeInHierarchy || body == null || !body.simulated || !m_ConnectedRigidBody)
            {
                return;
            }

            var anchor = this is AnchoredJoint2D anchored ? anchored.connectedAnchor : Vector2.zero;
            // On each call the body is placed on the anchor and given the connected body's
            // velocity, and its rotation is left alone; Unity's joints act through the solver
            // instead, so each joined body also pulls on the other.
            body.transform.position = m_ConnectedRigidBody.transform.TransformPoint(anchor);
            body.Carry(m_ConnectedRigidBody.velocity);
        }

        // The body this joint's body hangs on, while the joint holds.
        internal Rigidbody2D Holder => enabled && m_ConnectedRigidBody ? m_ConnectedRigidBody : null;
    }

    public class AnchoredJoint2D : Joint2D
    {
        /// <summary>
        /// Unity's anchored joints also have an anchor on the joint's own body; there is none here,
        /// so that point is always the body's origin.
        /// </summary>
        [SerializeField] private Vector2 m_ConnectedAnchor;

        public Vector2 connectedAnchor
        {
            get => m_ConnectedAnchor;
            set => m_ConnectedAnchor = value;
        }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        [SerializeField] private bool m_UseMotor;
        [SerializeField] private JointMotor2D m_Motor;
        [SerializeField] private JointSuspension2D m_Suspension = new JointSuspension2D {dampingRatio = 0.7f, frequency = 2f};

        public bool useMotor
        {
            get => m_UseMotor;
            set => m_UseMotor = value;
        }

        public JointMotor2D motor
        {
            get => m_Motor;
            set => m_Motor = value;
        }

        public JointSuspension2D suspension
        {
            get => m_Suspension;
            set => m_Suspension = value;
        }
    }

    public static class Physics2D
    {
        internal struct Shape
        {
            public Vector2 Center;
            public Vector2 AxisX;
            public Vector2 AxisY;
            public Vector2 Half;
            public float Radius;
            public bool IsCircle;
        }

        // How far contacts are left overlapping, so that touching shapes keep reporting their contact.
        private const float Slop = 0.01f;

        private sealed class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public bool Trigger;
        }

        private static bool _hooked;
        private static bool _stepping;
        private static readonly Dictionary<(int, int, bool), Contact> Touching = new Dictionary<(int, int, bool), Contact>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>While true, the engine steps the simulation every frame after FixedUpdate.</summary>
        public static bool autoSimulation { get; set; } = true;

        internal static void Hook()
        {
            if (_hooked)
            {
                return;
            }

            _hooked = true;
            Engine.FixedStep += () =>
            {
                if (autoSimulation)
                {
                    Simulate(Time.fixedDeltaTime);
                }
            };
            Engine.Resetting += () =>
            {
                Touching.Clear();
                gravity = new Vector2(0f, -9.81f);
                autoSimulation = true;
            };
        }

        public static bool Simulate(float step)
        {
            if (step < 0f || _stepping)
            {
                return false;
            }

            _stepping = true;
            try
            {
                var bodies = Engine.FindObjects(typeof(Rigidbody2D), false).Cast<Rigidbody2D>().ToList();
                foreach (var body in bodies)
                {
                    if (body)
                    {
                        body.Step(step, gravity);
                    }
                }

                var joints = Engine.FindObjects(typeof(Joint2D), false).Cast<Joint2D>().ToList();
                joints.ForEach(j => j.Hold());
                var colliders = Colliders();
                Separate(joints, colliders);
                joints.ForEach(j => j.Hold());
                foreach (var body in bodies)
                {
                    if (body)
                    {
                        body.Settle(step);
                    }
                }

                ReportContacts(colliders);
            }
            finally
            {
                _stepping = false;
            }

            return true;
        }

        // Pushes each dynamic body, with the bodies jointed to it, out of the solid colliders it overlaps (deepest first).
        private static void Separate(List<Joint2D> joints, List<(Collider2D collider, Rigidbody2D body)> colliders)
        {
            var holders = new Dictionary<Rigidbody2D, Rigidbody2D>();
            foreach (var joint in joints)
            {
                var body = joint ? joint.GetComponent<Rigidbody2D>() : null;
                if (body != null && joint.gameObject.activeInHierarchy && joint.Holder != null)
                {
                    holders[body] = joint.Holder;
                }
            }

            var solids = new List<Shape>();
            var moving = new Dictionary<Rigidbody2D, List<Collider2D>>();
            foreach (var (c, body) in colliders)
            {
                if (c.isTrigger)
                {
                    continue;
                }

                if (TypeOf(body) != RigidbodyType2D.Dynamic)
                {
                    solids.Add(c.WorldShape());
                    continue;
                }

                var root = body;
                for (int i = 0; i < 8 && holders.TryGetValue(root, out var holder); i++)
                {
                    root = holder;
                }

                if (root.simulated && root.bodyType == RigidbodyType2D.Dynamic)
                {
                    if (!moving.TryGetValue(root, out var group))
                    {
                        moving[root] = group = new List<Collider2D>();
                    }

                    group.Add(c);
                }
            }

            void PushOutOfSolids()
            {
                foreach (var pair in moving)
                {
                    for (int pass = 0; pass < 4; pass++)
                    {
                        var (deepest, normal) = Deepest(pair.Value.Select(c => c.WorldShape()), solids);
                        if (normal == Vector2.zero)
                        {
                            break;
                        }

                        var root = pair.Key;
                        root.transform.position += (Vector3)(normal * (deepest - Slop));
                        // Only the velocity into the surface is removed: the rest is kept and the
                        // spin is untouched, so there is no bounce and no friction, unlike Unity's
                        // solver, which applies the material's friction (nonzero by default) and
                        // bounciness.
                        float into = Dot(root.velocity, normal);
                        if (into < 0f)
                        {
                            root.Carry(root.velocity - normal * into);
                        }

                        joints.ForEach(j => j.Hold());
                    }
                }
            }

            PushOutOfSolids();
            var groups = moving.ToList();
            for (int pass = 0; pass < 4; pass++)
            {
                var shapes = groups.Select(g => g.Value.Select(c => c.WorldShape()).ToList()).ToList();
                bool pushed = false;
                for (int i = 0; i < groups.Count; i++)
                {
                    for (int j = i + 1; j < groups.Count; j++)
                    {
                        var (deepest, normal) = Deepest(shapes[i], shapes[j]);
                        if (normal != Vector2.zero)
                        {
                            Push(groups[i].Key, groups[j].Key, normal, deepest - Slop);
                            pushed = true;
                        }
                    }
                }

                if (!pushed)
                {
                    break;
                }

                joints.ForEach(j => j.Hold());
                PushOutOfSolids();
            }
        }

        // Moves two overlapping dynamic bodies apart along the normal (from b to a), each by the other's
        // share of their mass, and leaves them the same speed along it when they were closing.
        private static void Push(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float depth)
        {
            float share = b.mass / (a.mass + b.mass);
            a.transform.position += (Vector3)(normal * (depth * share));
            b.transform.position -= (Vector3)(normal * (depth * (1f - share)));
            float closing = Dot(a.velocity - b.velocity, normal);
            if (closing < 0f)
            {
                a.Carry(a.velocity - normal * (closing * share));
                b.Carry(b.velocity + normal * (closing * (1f - share)));
            }
        }

        // The deepest overlap past the slop of any shape in a with any in b, and the direction to push a
        // out along (zero when none overlaps that far).
        private static (float depth, Vector2 normal) Deepest(IEnumerable<Shape> a, List<Shape> b)
        {
            float deepest = Slop;
            var normal = Vector2.zero;
            foreach (var shape in a)
            {
                foreach (var other in b)
                {
                    if (Penetration(shape, other, out var n, out var depth) && depth > deepest)
                    {
                        (deepest, normal) = (depth, n);
                    }
                }
            }

            return (deepest, normal);
        }

        private static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        // Whether shape a overlaps shape b; if so, the direction to push a out along and how deep it is in.
        private static bool Penetration(Shape a, Shape b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0f;
            if (a.IsCircle && b.IsCircle)
            {
                var d = a.Center - b.Center;
                float distance = d.magnitude;
                depth = a.Radius + b.Radius - distance;
                normal = distance > 1e-6f ? d / distance : Vector2.up;
                return depth > 0f;
            }

            if (a.IsCircle || b.IsCircle)
            {
                var (circle, box, sign) = a.IsCircle ? (a, b, 1f) : (b, a, -1f);
                var rel = circle.Center - box.Center;
                var local = new Vector2(Dot(rel, box.AxisX), Dot(rel, box.AxisY));
                var closest = new Vector2(Mathf.Clamp(local.x, -box.Half.x, box.Half.x), Mathf.Clamp(local.y, -box.Half.y, box.Half.y));
                if (closest == local)
                {
                    float dx = box.Half.x - Math.Abs(local.x), dy = box.Half.y - Math.Abs(local.y);
                    normal = dx < dy ? box.AxisX * Math.Sign(local.x == 0f ? 1f : local.x) : box.AxisY * Math.Sign(local.y == 0f ? 1f : local.y);
                    depth = Math.Min(dx, dy) + circle.Radius;
                }
                else
                {
                    var away = local - closest;
                    float distance = away.magnitude;
                    depth = circle.Radius - distance;
                    normal = (box.AxisX * away.x + box.AxisY * away.y) / distance;
                }

                normal *= sign;
                return depth > 0f;
            }

            depth = float.MaxValue;
            var between = a.Center - b.Center;
            foreach (var axis in new[] {a.AxisX, a.AxisY, b.AxisX, b.AxisY})
            {
                float reach = a.Half.x * Math.Abs(Dot(a.AxisX, axis)) + a.Half.y * Math.Abs(Dot(a.AxisY, axis)) +
                              b.Half.x * Math.Abs(Dot(b.AxisX, axis)) + b.Half.y * Math.Abs(Dot(b.AxisY, axis));
                float distance = Dot(between, axis);
                float overlap = reach - Math.Abs(distance);
                if (overlap <= 0f)
                {
                    return false;
                }

                if (overlap < depth)
                {
                    depth = overlap;
                    normal = distance < 0f ? -axis : axis;
                }
            }

            return true;
        }

        internal static Vector2 ExtentOf(Rigidbody2D body)
        {
            var boxes = body.gameObject.GetComponentsInChildren<Collider2D>()
                .Where(c => c.Body == body && !c.isTrigger).Select(c => c.WorldBox()).ToList();
            if (boxes.Count == 0)
            {
                return Vector2.zero;
            }

            return new Vector2(boxes.Max(b => b.max.x) - boxes.Min(b => b.min.x), boxes.Max(b => b.max.y) - boxes.Min(b => b.min.y));
        }

        // The colliders a step takes part in (enabled, active, on a simulated body or on none), with their bodies.
        private static List<(Collider2D collider, Rigidbody2D body)> Colliders()
        {
            var colliders = new List<(Collider2D, Rigidbody2D)>();
            foreach (Collider2D c in Engine.FindObjects(typeof(Collider2D), false))
            {
                if (Takes(c, out var body))
                {
                    colliders.Add((c, body));
                }
            }

            return colliders;
        }

        private static bool Takes(Collider2D c, out Rigidbody2D body)
        {
            body = null;
            if (!c || !c.enabled || !c.gameObject.activeInHierarchy)
            {
                return false;
            }

            body = c.Body;
            return body == null || body.simulated;
        }

        private static RigidbodyType2D TypeOf(Rigidbody2D body) => body == null ? RigidbodyType2D.Static : body.bodyType;

        private static Vector2 VelocityOf(Rigidbody2D body) => body == null || !body ? Vector2.zero : body.StepVelocity;

        private static void ReportContacts(List<(Collider2D collider, Rigidbody2D body)> colliders)
        {
            var shapes = new List<(Collider2D collider, Rigidbody2D body, Vector2 min, Vector2 max)>();
            foreach (var (c, body) in colliders)
            {
                var box = c.WorldBox();
                shapes.Add((c, body, box.min, box.max));
            }

            // Sweep along x: only boxes whose x ranges overlap are compared.
            shapes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
            var now = new Dictionary<(int, int, bool), Contact>();
            for (int i = 0; i < shapes.Count; i++)
            {
                var a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].min.x <= a.max.x; j++)
                {
                    var b = shapes[j];
                    // Contacts begin and end when the world axis-aligned boxes overlap, not the
                    // shapes, so a turned box or a circle can report a contact while its shape is
                    // still apart from the other; Unity reports from the shapes themselves.
                    if (b.min.y > a.max.y || a.min.y > b.max.y || (a.body != null && a.body == b.body))
                    {
                        continue;
                    }

                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    var typeA = TypeOf(a.body);
                    var typeB = TypeOf(b.body);
                    bool reported = trigger
                        ? typeA != RigidbodyType2D.Static || typeB != RigidbodyType2D.Static
                        : typeA == RigidbodyType2D.Dynamic || typeB == RigidbodyType2D.Dynamic;
                    if (!reported)
                    {
                        continue;
                    }

                    var (first, second) = a.collider.GetInstanceID() < b.collider.GetInstanceID() ? (a.collider, b.collider) : (b.collider, a.collider);
                    now[(first.GetInstanceID(), second.GetInstanceID(), trigger)] = new Contact {A = first, B = second, Trigger = trigger};
                }
            }

            var ended = Touching.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            var began = now.Where(p => !Touching.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            Touching.Clear();
            foreach (var pair in now)
            {
                Touching[pair.Key] = pair.Value;
            }

            foreach (var contact in ended)
            {
                Report(contact, enter: false);
            }

            foreach (var contact in began)
            {
                Report(contact, enter: true);
            }
        }

        private static void Report(Contact contact, bool enter)
        {
            if (enter && !contact.Trigger)
            {
                foreach (var c in new[] {contact.A, contact.B})
                {
                    var body = c ? c.Body : null;
                    if (body != null)
                    {
                        body.WakeUp();
                    }
                }
            }

            Deliver(contact.A, contact.B, contact.Trigger, enter);
            Deliver(contact.B, contact.A, contact.Trigger, enter);
        }

        // Sends the callback to every MonoBehaviour on the receiving collider's object and on its body's object.
        private static void Deliver(Collider2D own, Collider2D other, bool trigger, bool enter)
        {
            if (!own || !own.gameObject.activeInHierarchy)
            {
                return;
            }

            var ownBody = own.Body;
            var objects = new List<GameObject> {own.gameObject};
            if (ownBody != null && ownBody.gameObject != own.gameObject)
            {
                objects.Add(ownBody.gameObject);
            }

            string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            object argument = other;
            if (!trigger)
            {
                var otherBody = other ? other.Body : null;
                var collision = new Collision2D
                {
                    Other = other,
                    RelativeVelocity = VelocityOf(ownBody) - VelocityOf(otherBody)
                };
                if (enter)
                {
                    var a = own.WorldBox();
                    var b = other.WorldBox();
                    var overlapMin = new Vector2(Math.Max(a.min.x, b.min.x), Math.Max(a.min.y, b.min.y));
                    var overlapMax = new Vector2(Math.Min(a.max.x, b.max.x), Math.Min(a.max.y, b.max.y));
                    // There is one contact at the middle of the two boxes' overlap, with no
                    // normal; Unity gives points on the surfaces where the shapes touch, each with
                    // a normal.
                    collision.Contacts = new[] {new ContactPoint2D {Point = (overlapMin + overlapMax) / 2f, OwnBody = ownBody}};
                }

                argument = collision;
            }

            foreach (var go in objects)
            {
                foreach (var behaviour in go.GetComponents<MonoBehaviour>())
                {
                    if (behaviour && go.activeInHierarchy)
                    {
                        Engine.SendMessage(behaviour, message, argument);
                    }
                }
            }
        }
    }
}
