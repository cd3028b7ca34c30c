// Stand-in for DOTween (DG.Tweening): the tween list, advanced on UnityEngine.EngineLoop.OnUpdate with Time.deltaTime
// (Time.unscaledDeltaTime for tweens set to independent update), and the generic To/ToAlpha/Sequence factories.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; EngineLoop.OnUpdate += Update; }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        /// <summary>
        /// Frame time is read straight from Time; unlike DOTween, this stub applies no global or
        /// per-tween timeScale.
        /// </summary>
        static void Update(float frameTime)
        {
            foreach (var t in tweens.ToArray())
                if (t.active) t.Tick(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(getter, setter, endValue, duration, LerpColor);
        }

        /// <summary>Tweens only the alpha of a colour; the other channels are read afresh on each step.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        public static Sequence Sequence() { return new Sequence(); }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}
