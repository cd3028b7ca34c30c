// Stand-in for the Unity engine: audio sources play their clips silently in time; a playing source stops when its
// clip's length has elapsed unless it loops. Clips have a settable placeholder length. A mixer keeps its groups
// (read from its asset, see Resources) and its exposed parameters.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public partial class AudioClip
    {
        /// <summary>
        /// Placeholder length in seconds (a blank clip has no sound to measure): two minutes, as a track can last, so that
        /// code watching a track's end (its last hundredth, say) sees it between frames.
        /// </summary>
        public float length { get; set; } = 120f;
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public partial class AudioSource : Behaviour
    {
        List<float> oneShots = new List<float>(); // seconds each one-shot has left
        bool playing, paused;
        float position;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        float volumeValue = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool bypassEffects { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        /// <summary>True while the clip or a one-shot is playing.</summary>
        public bool isPlaying => (playing && !paused) || oneShots.Count > 0;
        /// <summary>Playback position in seconds within the clip.</summary>
        public float time
        {
            get => position;
            set => position = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length);
        }

        public void Play()
        {
            if (!isActiveAndEnabled || clip == null) return;
            position = 0f; playing = true; paused = false;
        }
        public void Stop() { playing = paused = false; position = 0f; oneShots.Clear(); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled || clip == null) return;
            oneShots.Add(clip.length);
        }

        internal override void ResetForClone()
        {
            base.ResetForClone();
            oneShots = new List<float>();
            playing = paused = false;
            position = 0f;
        }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { playing = paused = false; position = 0f; oneShots.Clear(); }

        void Update()
        {
            // Sound runs in real time, whatever the time scale; pitch speeds it up or slows it down.
            float dt = Time.unscaledDeltaTime * Math.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if ((oneShots[i] -= dt) <= 0f) oneShots.RemoveAt(i);
            if (!playing || paused) return;
            if (clip == null) { playing = false; position = 0f; return; }
            position += dt;
            if (position < clip.length) return;
            if (loop && clip.length > 0f) position %= clip.length;
            else { playing = false; position = 0f; }
        }
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        /// <summary>The group's path from the Master ("Master/Music").</summary>
        internal string path;
    }

    public partial class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        /// <summary>Makes this the mixer's current snapshot once the transition time has passed.</summary>
        public void TransitionTo(float timeToReach)
        {
            var mixer = audioMixer;
            if (mixer == null) return;
            mixer.pendingSnapshot = this;
            mixer.transitionEnds = Time.time + timeToReach;
            if (timeToReach <= 0f) mixer.current = this;
            else EngineLoop.OnUpdate += mixer.AdvanceTransition;
        }
    }

    public partial class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        internal AudioMixerSnapshot current, pendingSnapshot;
        internal float transitionEnds;

        public AudioMixer()
        {
            groups.Add(new AudioMixerGroup { name = "Master", path = "Master", audioMixer = this });
        }

        /// <summary>A mixer asset: the Master and the groups under it, by their paths ("Master/Music"...).</summary>
        internal AudioMixer(IEnumerable<string> groupPaths) : this()
        {
            foreach (var p in groupPaths)
                if (p != "Master") groups.Add(new AudioMixerGroup { name = p.Substring(p.LastIndexOf('/') + 1), path = p, audioMixer = this });
        }

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }

        /// <summary>The groups whose path ("Master/Music"...) contains the given text.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = new List<AudioMixerGroup>();
            foreach (var g in groups)
                if (g.path.IndexOf(subPath ?? "", StringComparison.OrdinalIgnoreCase) >= 0) found.Add(g);
            return found.ToArray();
        }

        internal void AdvanceTransition(float dt)
        {
            if (Time.time < transitionEnds) return;
            EngineLoop.OnUpdate -= AdvanceTransition;
            current = pendingSnapshot;
        }
    }
}
