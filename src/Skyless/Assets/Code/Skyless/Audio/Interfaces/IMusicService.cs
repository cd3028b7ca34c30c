using Skyless.Assets.Code.Skyless.Audio.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    /// <summary>
    /// The music: a queue of tracks, interrupts that fade the current track out, and the volume.
    /// </summary>
    public interface IMusicService : IAffectsVolume
    {
        MusicTracks TrackListing { get; }

        void QueueMusic(AudioClip clip, bool forceLoop = false);
        void PlayInterrupt(AudioClip clip, bool forceLoop = true);
        void PlayInterrupt(AudioClip clip, int priority, float fadeout = 2f, float delay = 0f, bool forceLoop = false);
        void PlayQueued();
        void StopMusic(float fadeTime = 0f);
        void ToggleLoop(bool shouldLoop);
    }
}
