// Stand-in for the Unity engine (UnityEngine.Playables): a director plays its asset (a timeline) in game time and
// stops when the asset's duration has passed, unless it loops or holds.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public abstract partial class PlayableAsset : ScriptableObject
    {
        /// <summary>Length in seconds.</summary>
        public virtual double duration => 0d;
    }

    public partial class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>What happens at the end; None here (the engine's default is Hold), so a played director ends.</summary>
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public double time { get; set; }
        public double duration => playableAsset == null ? 0d : playableAsset.duration;
        public PlayState state { get; private set; }

        public void Play()
        {
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
        }
        public void Stop() { state = PlayState.Paused; time = 0d; }

        internal override void ResetForClone() { base.ResetForClone(); state = PlayState.Paused; time = 0d; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time < duration) return;
            if (extrapolationMode == DirectorWrapMode.Loop && duration > 0d) time %= duration;
            else if (extrapolationMode == DirectorWrapMode.Hold) time = duration;
            else Stop();
        }
    }
}
