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
        float lastStart;
        int lastLoop;

        internal Sequence() : base(Ease.Linear) { }

        internal override float Duration => duration;
        internal override void Startup() { }

        internal override void Render(int loop, float eased)
        {
            float position = eased * duration;
            if (loop != lastLoop && loopType != LoopType.Yoyo)
            {
                // A new loop starts over: rewind the children, latest first, and re-arm the callbacks.
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    entries[i].Fired = false;
                    if (entries[i].Tween != null && entries[i].Tween.started) entries[i].Tween.GotoNested(0f);
                }
            }
            lastLoop = loop;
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
            lastStart = start;
            duration = Math.Max(duration, start + (tween?.FullDuration ?? 0f));
            return this;
        }

        public Sequence Append(Tween t) { return Add(duration, t, null); }
        public Sequence Join(Tween t) { return Add(lastStart, t, null); }
        public Sequence Insert(float atPosition, Tween t) { return Add(atPosition, t, null); }
        public Sequence Prepend(Tween t) { Shift(t.FullDuration); return Add(0f, t, null); }
        public Sequence AppendInterval(float interval) { lastStart = duration; duration += Math.Max(0f, interval); return this; }
        public Sequence PrependInterval(float interval) { Shift(Math.Max(0f, interval)); lastStart = 0f; return this; }
        public Sequence AppendCallback(TweenCallback callback) { return Add(duration, null, callback); }
        public Sequence PrependCallback(TweenCallback callback) { return Add(0f, null, callback); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback) { return Add(atPosition, null, callback); }

        void Shift(float by)
        {
            foreach (var e in entries) e.Start += by;
            duration += by;
        }
    }
}
