/*
 * ScriptableObject that holds shared music state: the current and next tracks, whether a track is
 * playing, and what fraction of the current clip has played. MusicService writes these fields, and
 * Reset clears all of them except Progress.
 */
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Audio.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.ScriptableObjects {
    
    public class MusicQueue : ScriptableObject {

        [InfoBox("This lets you keep track of the music that is playing in the game.", InfoMessageType.Info)]
        public AudioTrack Current;
        public AudioTrack Next;
        [ReadOnly]
        public bool IsPlaying;
        [ReadOnly]
        [Range(0f, 1f)]
        public float Progress;

        public void Reset () {
            IsPlaying = false;
            Current = null;
            Next = null;
        }

    }
}
