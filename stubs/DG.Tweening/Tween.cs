// Stand-in for DOTween (DG.Tweening): tweens and tweeners, advanced by the engine's frame loop (see DOTween).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool independentUpdate;
        internal bool autoKill = true;
        internal object target;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal Sequence parent;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal float delayElapsed;
        internal float elapsed;
        internal float nestedPosition = -1f;
        readonly int createdFrame;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            createdFrame = EngineLoop.FrameCount;
            DOTween.Add(this);
        }

        /// <summary>Length of one loop, without the delay.</summary>
        internal abstract float Duration { get; }
        internal abstract void Startup();
        /// <summary>Shows the state at <paramref name="eased"/> (0..1) of loop number <paramref name="loop"/>.</summary>
        internal abstract void Render(int loop, float eased);

        bool Infinite => loops < 0 && parent == null;
        int LoopCount => loops < 0 ? 1 : Math.Max(1, loops);
        internal float FullDuration => delay + Duration * LoopCount;

        /// <summary>One frame of a tween that is not nested in a sequence.</summary>
        internal void Tick(float dt)
        {
            if (!active || !playing || complete || parent != null) return;
            if (EngineLoop.FrameCount == createdFrame) return;
            if (target is UnityEngine.Object o && o == null) { MarkKilled(); return; }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Positions a nested tween at <paramref name="t"/> seconds of its parent's timeline, delay included.</summary>
        internal void GotoNested(float t)
        {
            t = Mathf.Clamp(t, 0f, FullDuration);
            if (t == nestedPosition) return;
            nestedPosition = t;
            if (t < delay && !started) return;
            delayElapsed = Math.Min(t, delay);
            Goto(t - delay);
        }

        internal void Goto(float t)
        {
            if (!active) return;
            if (!started) { started = true; Startup(); onStart?.Invoke(); }
            float d = Duration;
            float total = Infinite ? float.PositiveInfinity : d * LoopCount;
            elapsed = Math.Max(0f, Math.Min(t, total));
            bool ended = elapsed >= total;
            int loop;
            float frac;
            if (ended) { loop = LoopCount - 1; frac = 1f; }
            else if (d <= 0f) { loop = 0; frac = 1f; }
            else
            {
                loop = (int)(elapsed / d);
                frac = (elapsed - loop * d) / d;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1f - frac;
            float eased = frac >= 1f ? 1f : frac <= 0f ? 0f : Easing.Evaluate(ease, frac);
            try { Render(loop, eased); }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: tween target failed and the tween was killed: " + e.Message);
                MarkKilled();
                return;
            }
            onUpdate?.Invoke();
            bool wasComplete = complete;
            complete = ended;
            if (ended && !wasComplete)
            {
                onComplete?.Invoke();
                if (autoKill && parent == null) MarkKilled();
            }
        }

        internal void DoComplete()
        {
            if (!active || Infinite || parent != null) return;
            delayElapsed = delay;
            Goto(Duration * LoopCount);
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
            onKill?.Invoke();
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

        internal override void Render(int loop, float eased)
        {
            if (loopType == LoopType.Incremental) { setter(lerp(startValue, endValue, loop + eased)); return; }
            setter(eased >= 1f ? endValue : eased <= 0f ? startValue : lerp(startValue, endValue, eased));
        }
    }
}
