using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Classes
{
    /// <summary>
    /// A music track waiting in or playing from the queue, with the delay before it starts and
    /// whether it loops.
    /// </summary>
    [Serializable]
    public class AudioTrack
    {
        public AudioClip Track;
        public int Priority;
        public float Delay;
        public bool Loops;

        public AudioTrack(AudioClip track, int priority, float delay, bool loops)
        {
            Track = track;
            Priority = priority;
            Delay = delay;
            Loops = loops;
        }

        public AudioTrack(AudioTrack other) : this(other.Track, other.Priority, other.Delay, other.Loops)
        {
        }

        public bool IsNull => Track == null;
    }
}
