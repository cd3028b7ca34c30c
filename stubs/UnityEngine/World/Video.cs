// Stand-in for the Unity engine (UnityEngine.Video): a video player plays its clip silently in time; at the end of
// the clip it raises loopPointReached and stops, unless it loops.
using System;

namespace UnityEngine.Video
{
    public partial class VideoClip : Object
    {
        /// <summary>Placeholder length in seconds.</summary>
        public double length { get; set; } = 1d;
    }

    public partial class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        /// <summary>A field, so that a player added without one gets a blank clip, as a scene would have assigned.</summary>
        public VideoClip clip;
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public double time { get; set; }
        public double length => clip == null ? 0d : clip.length;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public event EventHandler loopPointReached;

        public void Play()
        {
            if (!isActiveAndEnabled || clip == null || isPlaying) return;
            isPlaying = true;
            if (!isPaused) time = 0d;
            isPaused = false;
        }
        public void Stop() { isPlaying = isPaused = false; time = 0d; }

        internal override void ResetForClone() { base.ResetForClone(); isPlaying = isPaused = false; time = 0d; loopPointReached = null; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        void Update()
        {
            if (!isPlaying) return;
            time += Time.unscaledDeltaTime;
            if (time < length) return;
            if (isLooping && length > 0d) time %= length;
            else Stop();
            loopPointReached?.Invoke(this);
        }
    }
}
