// Stand-in for the Unity engine: 2D physics queries over the live, enabled colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool queriesHitTriggers { get; set; } = true;

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Overlapping(Shape2D.Circle(point, radius), layerMask, minDepth, maxDepth);
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            // This gives the first overlapping collider in the order the live colliders are
            // listed, not, as in Unity, the one with the lowest z.
            return OverlapBoxAll(point, size, angle, layerMask, minDepth, maxDepth).FirstOrDefault();
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Overlapping(Shape2D.Box(point, new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f, angle), layerMask, minDepth, maxDepth);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();
        }

        /// <summary>Every collider the ray meets within the distance, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            if (dir == Vector2.zero) return hits.ToArray();
            foreach (var c in Query(layerMask, minDepth, maxDepth))
            {
                float t = c.WorldShape().Cast(origin, dir, out var normal);
                if (t < 0 || t > distance) continue;
                hits.Add(new RaycastHit2D
                {
                    collider = c, point = origin + dir * t, normal = normal, distance = t,
                    fraction = float.IsInfinity(distance) ? 0f : (distance > 0 ? t / distance : 0f)
                });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static Collider2D[] Overlapping(Shape2D shape, int layerMask, float minDepth, float maxDepth)
        {
            return Query(layerMask, minDepth, maxDepth).Where(c => Shape2D.Overlap(shape, c.WorldShape())).ToArray();
        }

        static IEnumerable<Collider2D> Query(int layerMask, float minDepth, float maxDepth)
        {
            return PhysicsWorld.LiveColliders().Where(c =>
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
                if (c.isTrigger && !queriesHitTriggers) return false;
                float z = c.transform.position.z;
                return z >= minDepth && z <= maxDepth;
            });
        }
    }
}
