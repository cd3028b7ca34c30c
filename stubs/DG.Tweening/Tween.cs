// Stand-in for DOTween (DG.Tweening): tweens and tweeners, advanced by the engine's frame loop (see DOTween).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This stub keeps no loops, delay, pause or rewind state, which DOTween's tweens have; a tween
    /// here only plays forward once to its end.
    /// </summary>
    public abstract class Tween
    {
        internal Ease ease;
        internal bool independentUpdate;
        internal object target;
        internal TweenCallback onComplete;
        internal Sequence parent;

        internal bool active = true;
        internal bool started;
        internal bool complete;
        internal float elapsed;
        internal float nestedPosition = -1f;
        readonly int createdFrame;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            createdFrame = EngineLoop.FrameCount;
            DOTween.Add(this);
        }

        internal abstract float Duration { get; }
        internal abstract void Startup();
        /// <summary>Shows the state at <paramref name="eased"/> (0..1).</summary>
        internal abstract void Render(float eased);

        /// <summary>One frame of a tween that is not nested in a sequence.</summary>
        internal void Tick(float dt)
        {
            if (!active || complete || parent != null) return;
            if (EngineLoop.FrameCount == createdFrame) return;
            if (target is UnityEngine.Object o && o == null) { MarkKilled(); return; }
            Goto(elapsed + dt);
        }

        /// <summary>Positions a nested tween at <paramref name="t"/> seconds of its parent's timeline.</summary>
        internal void GotoNested(float t)
        {
            t = Mathf.Clamp(t, 0f, Duration);
            if (t == nestedPosition) return;
            nestedPosition = t;
            Goto(t);
        }

        internal void Goto(float t)
        {
            if (!active) return;
            if (!started) { started = true; Startup(); }
            float d = Duration;
            elapsed = Math.Max(0f, Math.Min(t, d));
            bool ended = elapsed >= d;
            float frac = ended ? 1f : elapsed / d;
            float eased = frac >= 1f ? 1f : frac <= 0f ? 0f : Easing.Evaluate(ease, frac);
            try { Render(eased); }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: tween target failed and the tween was killed: " + e.Message);
                MarkKilled();
                return;
            }
            bool wasComplete = complete;
            complete = ended;
            if (ended && !wasComplete)
            {
                onComplete?.Invoke();
                if (parent == null) MarkKilled();
            }
        }

        internal void DoComplete()
        {
            if (!active || parent != null) return;
            Goto(Duration);
        }

        internal void DoKill(bool completeFirst)
        {
            if (!active || parent != null) return;
            if (completeFirst) DoComplete();
            MarkKilled();
        }

        internal virtual void MarkKilled()
        {
            if (!active) return;
            active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
    }

    /// <summary>A tweener of one value of type T through a getter and a setter.</summary>
    sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T endValue;
        readonly float duration;
        T startValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.lerp = lerp;
        }

        internal override float Duration => duration;
        internal override void Startup() { startValue = getter(); }

        internal override void Render(float eased)
        {
            setter(eased >= 1f ? endValue : eased <= 0f ? startValue : lerp(startValue, endValue, eased));
        }
    }
}
