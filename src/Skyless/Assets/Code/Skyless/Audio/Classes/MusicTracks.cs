using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Classes
{
    /// <summary>
    /// The music that is not tied to a place, read from Resources (Audio/MusicTracklist).
    /// </summary>
    public class MusicTracks : ScriptableObject
    {
        public AudioClip Title;
        public AudioClip Victory;
        public AudioClip Defeat;
        public AudioClip Terror1;
        public AudioClip Terror2;
        public AudioClip Terror3;
        public AudioClip Terror4;
        public AudioClip Terror5;
    }
}
