// Stand-in for the Unity engine: the 2D physics step run each frame - rigidbodies move, effectors push, and
// overlapping colliders get OnTriggerEnter2D/Stay2D/Exit2D (or OnCollisionEnter2D/Stay2D/Exit2D when neither is a trigger).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        static bool hooked;
        static readonly Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>(PairComparer.Instance);
        static readonly Dictionary<(Type, string), MethodInfo> handlers = new Dictionary<(Type, string), MethodInfo>();

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            // The physics step runs once per engine update with that frame's delta, not on Unity's
            // fixed timestep, so how far bodies move between contact checks depends on the frame
            // rate.
            EngineLoop.OnUpdate += dt =>
            {
                if (Time.timeScale <= 0) return;
                try { Step(dt); }
                catch (Exception e) { Debug.LogException(e); }
            };
        }

        internal static IEnumerable<Collider2D> LiveColliders()
        {
            return GameObject.Live.Where(g => g.activeInHierarchy).ToArray()
                .SelectMany(g => g.components.OfType<Collider2D>().Where(c => !c.destroyed && c.enabled));
        }

        static void Step(float dt)
        {
            var bodies = GameObject.Live.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Rigidbody2D>().Where(b => !b.destroyed)).ToArray();
            foreach (var b in bodies) b.Step(dt);

            var colliders = LiveColliders().ToArray();
            var shapes = colliders.ToDictionary(c => c, c => c.WorldShape());
            var bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new Dictionary<(Collider2D, Collider2D), bool>(PairComparer.Instance);
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    var ra = bodyOf[a]; var rb = bodyOf[b];
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Triggers meet any collider; solid colliders only meet when one of them has a rigidbody.
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb) || (!trigger && ra == null && rb == null)) continue;
                    if (!Shape2D.Overlap(shapes[a], shapes[b])) continue;
                    // Overlapping solid colliders are only reported here and never pushed apart,
                    // whereas Unity's solver separates them.
                    now[(a, b)] = trigger;
                }

            foreach (var pair in now)
            {
                bool entered = !touching.ContainsKey(pair.Key);
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, entered ? "Enter" : "Stay", shapes);
                if (pair.Value) Push(pair.Key.Item1, pair.Key.Item2, bodyOf, dt);
            }
            foreach (var pair in touching.Where(p => !now.ContainsKey(p.Key)).ToArray())
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit", null);
            touching.Clear();
            foreach (var pair in now) touching[pair.Key] = pair.Value;
        }

        static void Push(Collider2D a, Collider2D b, Dictionary<Collider2D, Rigidbody2D> bodyOf, float dt)
        {
            foreach (var (zone, other) in new[] { (a, b), (b, a) })
            {
                if (!zone.usedByEffector || bodyOf[other] == null) continue;
                var effector = zone.GetComponent<Effector2D>();
                if (effector != null && effector.enabled) bodyOf[other].AddForce(effector.ForceOn(bodyOf[other]));
            }
        }

        static void Notify(Collider2D a, Collider2D b, bool trigger, string phase, Dictionary<Collider2D, Shape2D> shapes)
        {
            if (trigger)
            {
                Send(a, "OnTrigger" + phase + "2D", b);
                Send(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            Send(a, "OnCollision" + phase + "2D", MakeCollision(a, b, shapes));
            Send(b, "OnCollision" + phase + "2D", MakeCollision(b, a, shapes));
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other, Dictionary<Collider2D, Shape2D> shapes)
        {
            var collision = new Collision2D { collider = other };
            if (other == null || self == null) return collision;
            Vector2 v1 = self.attachedRigidbody?.velocity ?? Vector2.zero, v2 = other.attachedRigidbody?.velocity ?? Vector2.zero;
            collision.relativeVelocity = v2 - v1;
            if (shapes != null)
            {
                // Only one contact point is made, the other shape's point nearest this shape's
                // center; Unity computes the contacts from the actual overlap.
                var point = shapes[other].ClosestPoint(shapes[self].Center);
                collision.contacts = new[]
                {
                    new ContactPoint2D { point = point, normal = (shapes[self].Center - point).normalized, collider = other }
                };
            }
            return collision;
        }

        /// <summary>Sends a physics message to the collider's GameObject and, when it differs, its rigidbody's GameObject.</summary>
        static void Send(Collider2D receiver, string message, object argument)
        {
            // A collider destroyed or disabled this frame still has its GameObject told of the exit.
            if (ReferenceEquals(receiver, null) || receiver.gameObject == null) return;
            var targets = new List<GameObject> { receiver.gameObject };
            var body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed || go.destroyed) continue;
                    var m = Handler(mb.GetType(), message);
                    if (m == null) continue;
                    try
                    {
                        var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { argument });
                        if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
                    }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
        }

        static MethodInfo Handler(Type type, string message)
        {
            if (handlers.TryGetValue((type, message), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            return handlers[(type, message)] = found;
        }

        /// <summary>Pairs by reference: a destroyed collider equals null under the engine's ==, but stays itself here.</summary>
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public static readonly PairComparer Instance = new PairComparer();
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) { return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2); }
            public int GetHashCode((Collider2D, Collider2D) p) { return p.Item1.GetInstanceID() * 31 + p.Item2.GetInstanceID(); }
        }
    }
}
