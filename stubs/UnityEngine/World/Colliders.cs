// Stand-in for the Unity engine: 2D colliders (circle and box shapes in world space), effectors and the 3D collider switch.
using System;

namespace UnityEngine
{
    public abstract partial class Collider2D : Behaviour
    {
        static Collider2D() { PhysicsWorld.Hook(); }

        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody => gameObject == null ? null : gameObject.GetComponentInParent<Rigidbody2D>();

        /// <summary>The collider's shape in world space: a circle (halfSize.x is the radius) or a rotated box.</summary>
        internal abstract Shape2D WorldShape();

        internal Vector2 WorldCenter => transform.TransformPoint(offset);
        internal float WorldAngle { get { var r = transform.right; return Mathf.Atan2(r.y, r.x) * Mathf.Rad2Deg; } }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            var s = transform.lossyScale;
            return Shape2D.Circle(WorldCenter, radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D WorldShape()
        {
            var s = transform.lossyScale;
            return Shape2D.Box(WorldCenter, new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f, WorldAngle);
        }
    }

    public partial class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
    }

    /// <summary>A 3D collider: in this 2D stand-in it is only a switch (enabled, isTrigger).</summary>
    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public enum EffectorForceMode2D { Constant = 0, InverseLinear = 1, InverseSquared = 2 }

    /// <summary>Pushes the rigidbodies inside the trigger collider (usedByEffector) on its GameObject.</summary>
    public abstract partial class Effector2D : Behaviour
    {
        internal abstract Vector2 ForceOn(Rigidbody2D body);
    }

    public partial class PointEffector2D : Effector2D
    {
        public float forceMagnitude { get; set; }
        public EffectorForceMode2D forceMode { get; set; } = EffectorForceMode2D.Constant;
        public float distanceScale { get; set; } = 1f;

        internal override Vector2 ForceOn(Rigidbody2D body)
        {
            Vector2 away = body.position - (Vector2)transform.position;
            float d = away.magnitude * distanceScale;
            if (d < 1e-5f) return Vector2.zero;
            float f = forceMagnitude;
            if (forceMode == EffectorForceMode2D.InverseLinear) f /= d;
            else if (forceMode == EffectorForceMode2D.InverseSquared) f /= d * d;
            return away.normalized * f;
        }
    }

    public partial class AreaEffector2D : Effector2D
    {
        public float forceAngle { get; set; }
        public float forceMagnitude { get; set; }
        public bool useGlobalAngle { get; set; }

        internal override Vector2 ForceOn(Rigidbody2D body)
        {
            float angle = forceAngle * Mathf.Deg2Rad;
            Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            if (!useGlobalAngle) dir = transform.TransformDirection(dir);
            return dir * forceMagnitude;
        }
    }

    /// <summary>A world-space shape: a circle, or a box turned by an angle (degrees).</summary>
    internal struct Shape2D
    {
        public bool IsCircle;
        public Vector2 Center, HalfSize;
        public float Angle;

        public static Shape2D Circle(Vector2 c, float r) { return new Shape2D { IsCircle = true, Center = c, HalfSize = new Vector2(r, r) }; }
        public static Shape2D Box(Vector2 c, Vector2 half, float angle) { return new Shape2D { Center = c, HalfSize = half, Angle = angle }; }

        float Radius => HalfSize.x;
        Vector2 ToLocal(Vector2 p) { return Rotate(p - Center, -Angle); }
        Vector2 ToWorld(Vector2 p) { return Rotate(p, Angle) + Center; }
        static Vector2 Rotate(Vector2 v, float degrees)
        {
            float a = degrees * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }

        public bool Contains(Vector2 p)
        {
            if (IsCircle) return (p - Center).sqrMagnitude <= Radius * Radius;
            var l = ToLocal(p);
            return Math.Abs(l.x) <= HalfSize.x && Math.Abs(l.y) <= HalfSize.y;
        }

        public Vector2 ClosestPoint(Vector2 p)
        {
            if (Contains(p)) return p;
            if (IsCircle) return Center + (p - Center).normalized * Radius;
            var l = ToLocal(p);
            return ToWorld(new Vector2(Mathf.Clamp(l.x, -HalfSize.x, HalfSize.x), Mathf.Clamp(l.y, -HalfSize.y, HalfSize.y)));
        }

        public static bool Overlap(Shape2D a, Shape2D b)
        {
            if (a.IsCircle && b.IsCircle) return (a.Center - b.Center).magnitude <= a.Radius + b.Radius;
            if (a.IsCircle) return (b.ClosestPoint(a.Center) - a.Center).sqrMagnitude <= a.Radius * a.Radius;
            if (b.IsCircle) return (a.ClosestPoint(b.Center) - b.Center).sqrMagnitude <= b.Radius * b.Radius;
            // Separating axes of two boxes: each box's two edge directions.
            foreach (var angle in new[] { a.Angle, a.Angle + 90f, b.Angle, b.Angle + 90f })
            {
                var axis = Rotate(Vector2.right, angle);
                float ca = Vector2.Dot(a.Center, axis), cb = Vector2.Dot(b.Center, axis);
                if (Math.Abs(ca - cb) > a.Extent(axis) + b.Extent(axis)) return false;
            }
            return true;
        }

        float Extent(Vector2 axis)
        {
            var ux = Rotate(Vector2.right, Angle); var uy = Rotate(Vector2.up, Angle);
            return HalfSize.x * Math.Abs(Vector2.Dot(ux, axis)) + HalfSize.y * Math.Abs(Vector2.Dot(uy, axis));
        }

        /// <summary>Distance along a unit ray to the shape, 0 when the origin is inside, or -1 when missed.</summary>
        public float Cast(Vector2 origin, Vector2 dir, out Vector2 normal)
        {
            normal = -dir;
            if (Contains(origin)) return 0f;
            if (IsCircle)
            {
                var m = origin - Center;
                float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - Radius * Radius, disc = b * b - c;
                if (b > 0 || disc < 0) return -1f;
                float t = -b - (float)Math.Sqrt(disc);
                normal = (origin + dir * t - Center).normalized;
                return t;
            }
            var o = ToLocal(origin); var d = Rotate(dir, -Angle);
            float tmin = 0f, tmax = float.PositiveInfinity; int hitAxis = -1; float sign = 0;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, h = i == 0 ? HalfSize.x : HalfSize.y;
                if (Math.Abs(di) < 1e-8f) { if (Math.Abs(oi) > h) return -1f; continue; }
                float t1 = (-h - oi) / di, t2 = (h - oi) / di;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tmin) { tmin = near; hitAxis = i; sign = di > 0 ? -1 : 1; }
                tmax = Math.Min(tmax, far);
                if (tmin > tmax) return -1f;
            }
            if (hitAxis >= 0) normal = Rotate(hitAxis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign), Angle);
            return tmin;
        }
    }
}
