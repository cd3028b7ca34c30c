using UnityEngine;
using UnityEngine.Audio;

namespace Skyless.Assets.Code.Skyless.Audio.Helpers
{
    public static class AudioHelper
    {
        public const string MixerPath = "Audio/Mastering/Master";
        private const string SfxGroup = "SFX";
        private static AudioMixer _mixer;

        /// <summary>
        /// The game's mixer, read once from Resources.
        /// </summary>
        public static AudioMixer Mixer => _mixer ?? (_mixer = Resources.Load<AudioMixer>(MixerPath));

        /// <summary>
        /// 1 gives 0 dB and 0.5 about -6 dB; silence is floored at -80 dB.
        /// </summary>
        public static float LinearToDecibel(float linear)
        {
            return linear > 0.0001f ? 20f * Mathf.Log10(linear) : -80f;
        }

        public static float DecibelToLinear(float db)
        {
            return Mathf.Pow(10f, db / 20f);
        }

        public static void CloneAudioSource(AudioSource from, AudioSource to)
        {
            to.clip = from.clip;
            to.outputAudioMixerGroup = from.outputAudioMixerGroup;
            to.loop = from.loop;
            to.playOnAwake = from.playOnAwake;
            to.volume = from.volume;
            to.pitch = from.pitch;
            to.spatialBlend = from.spatialBlend;
            to.bypassEffects = from.bypassEffects;
            to.rolloffMode = from.rolloffMode;
            to.minDistance = from.minDistance;
            to.maxDistance = from.maxDistance;
        }

        /// <summary>
        /// A source with no mixer group is routed to the mixer's sound effect group (or its
        /// master).
        /// </summary>
        public static void ConnectMixerIfNotConnected(this AudioSource source)
        {
            if (source.outputAudioMixerGroup != null || Mixer == null)
            {
                return;
            }
            var groups = Mixer.FindMatchingGroups(SfxGroup);
            source.outputAudioMixerGroup = groups.Length > 0 ? groups[0] : Mixer.FindMatchingGroups(string.Empty)[0];
        }
    }
}
