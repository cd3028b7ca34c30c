// Stand-in for the Unity engine: the 2D rigidbody. Forces change its velocity; each frame the velocity moves the transform.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public sealed partial class Rigidbody2D : Component
    {
        static Rigidbody2D() { PhysicsWorld.Hook(); }

        Vector2 force;
        float torque;

        public Vector2 velocity { get; set; }
        /// <summary>Degrees per second.</summary>
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        /// <summary>Degrees about z.</summary>
        public float rotation
        {
            get { var r = transform.right; return Mathf.Atan2(r.y, r.x) * Mathf.Rad2Deg; }
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        bool Dynamic => bodyType == RigidbodyType2D.Dynamic;
        float InverseMass => mass > 0 ? 1f / mass : 0f;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += f * InverseMass; else force += f;
        }
        public void AddRelativeForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) { AddForce(transform.TransformDirection(f), mode); }
        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!Dynamic) return;
            // Torque is scaled by inverse mass here and in Step, where Unity divides by the body's
            // rotational inertia.
            if (mode == ForceMode2D.Impulse) angularVelocity += t * InverseMass * Mathf.Rad2Deg; else torque += t;
        }

        /// <summary>One physics step: accumulated forces, drag, then the move.</summary>
        internal void Step(float dt)
        {
            // No gravity is applied, unlike Unity, which pulls dynamic bodies by Physics2D.gravity
            // times gravityScale.
            if (Dynamic)
            {
                velocity += force * InverseMass * dt;
                angularVelocity += torque * InverseMass * Mathf.Rad2Deg * dt;
                velocity *= 1f / (1f + dt * drag);
                angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            force = Vector2.zero; torque = 0f;
            if (bodyType == RigidbodyType2D.Static) return;
            if (velocity != Vector2.zero) position += velocity * dt;
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }

    public partial struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    /// <summary>What OnCollisionEnter2D receives: <see cref="collider"/> is the other one.</summary>
    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
    }
}
