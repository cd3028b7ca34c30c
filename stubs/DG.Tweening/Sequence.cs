// Stand-in for DOTween (DG.Tweening): a sequence plays the tweens, intervals and callbacks it holds on one timeline.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }

        readonly List<Entry> entries = new List<Entry>();
        float duration;

        internal Sequence() : base(Ease.Linear) { }

        internal override float Duration => duration;
        internal override void Startup() { }

        internal override void Render(float eased)
        {
            float position = eased * duration;
            foreach (var e in entries.OrderBy(x => x.Start).ToArray())
            {
                if (e.Tween != null) e.Tween.GotoNested(position - e.Start);
                else if (!e.Fired && position >= e.Start)
                {
                    e.Fired = true;
                    e.Callback?.Invoke();
                }
            }
        }

        internal override void MarkKilled()
        {
            if (!active) return;
            base.MarkKilled();
            foreach (var e in entries) e.Tween?.MarkKilled();
        }

        Sequence Add(float start, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                if (tween.parent != null || tween == this) throw new InvalidOperationException("DOTween: a tween can only be nested once.");
                tween.parent = this;
                DOTween.Remove(tween);
            }
            entries.Add(new Entry { Start = start, Tween = tween, Callback = callback });
            duration = Math.Max(duration, start + (tween?.Duration ?? 0f));
            return this;
        }

        /// <summary>
        /// This stub offers only Append and AppendInterval; DOTween's Sequence also has Join,
        /// Insert, Prepend and the callback appenders.
        /// </summary>
        public Sequence Append(Tween t) { return Add(duration, t, null); }
        public Sequence AppendInterval(float interval) { duration += Math.Max(0f, interval); return this; }
    }
}
