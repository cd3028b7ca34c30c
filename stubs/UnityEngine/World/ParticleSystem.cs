// Stand-in for the Unity engine: a particle system counts the particles it emits over time; a played system
// stops emitting after its duration unless it loops, and stops once its last particle has died.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>A Behaviour here (a Component in the engine) so the frame loop advances it and playOnAwake works.</summary>
    public partial class ParticleSystem : Behaviour
    {
        List<float> deaths = new List<float>(); // when each live particle dies, on the clock
        float clock, systemTime, emitted;
        bool playing, paused, startedOnEnable;

        // Settings the main module reaches; 10 particles a second are emitted.
        float duration = 5f, startLifetime = 5f, rateOverTime = 10f;
        bool loop, playOnAwake = true;
        int maxParticles = 1000;

        public bool isEmitting => playing && !paused && (loop || systemTime < duration);
        public bool isStopped => !playing && !paused && deaths.Count == 0;
        public int particleCount => deaths.Count;

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.startedOnEnable = true;
                if (!ps.playing || ps.paused) { if (!ps.paused) { ps.systemTime = 0f; ps.emitted = 0f; } ps.playing = true; ps.paused = false; }
            }
        }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.startedOnEnable = true;
                ps.playing = ps.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.deaths.Clear();
            }
        }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        internal override void ResetForClone()
        {
            base.ResetForClone();
            deaths = new List<float>(deaths);
            startedOnEnable = false;
        }

        // A Play or Stop made before the first enable (say in another Awake) wins over playOnAwake.
        void OnEnable() { if (playOnAwake && !startedOnEnable) Play(false); }
        void OnDisable() { playing = paused = startedOnEnable = false; deaths.Clear(); }

        void Update()
        {
            if (paused) return;
            clock += Time.deltaTime;
            if (playing) systemTime += Time.deltaTime;
            deaths.RemoveAll(d => d <= clock);
            if (playing)
            {
                float emitUntil = loop ? systemTime : System.Math.Min(systemTime, duration);
                float due = emitUntil * rateOverTime;
                while (emitted + 1f <= due) { emitted += 1f; if (deaths.Count < maxParticles) deaths.Add(clock + startLifetime); }
                if (!loop && systemTime >= duration && deaths.Count == 0) playing = false;
            }
        }
    }
}
