/*
 * Plays a randomly chosen clip, with random pitch and a decibel volume offset, through an
 * AudioSource. Start looks for an AudioSource on this object or, failing that, copies a parent's
 * onto a new one, then records its volume as the base level. PlayRandom throttles repeated calls
 * by minRetriggerTime, rescales the volume from the base level and dBVolume, and plays either as a
 * one-shot or as the source's clip.
 */
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Sirenix.OdinInspector;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using UnityEngine.Audio;

#pragma warning disable 649
namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
    public class RandomClip : MonoBehaviour
    {
        public AudioClip[] Clips;
        public bool oneShot;
        /// <summary>
        /// Pitch is drawn uniformly between x and y; the default of 1 to 1 leaves pitch unchanged.
        /// </summary>
        [MinMaxSlider(0, 2, ShowFields = false)] public Vector2 PitchRange = new Vector2(1, 1);
        [Range(-96, 0)] public float dBVolume = 0;
        private float _audioSourceInitialVolume;

        private AudioSource _audioSource;
        /// <summary>
        /// Starting far in the past lets the first PlayRandom pass the retrigger check.
        /// </summary>
        private float timeOfLastTrigger = -1000;
        public float minRetriggerTime = 0;
        public bool IsPlaying
        {
            // One-shot playback always reports false, so callers never wait on one-shot sounds.
            get { return _audioSource.isPlaying && !oneShot; }
        }

        void Start()
        {
            _audioSource = GetComponent<AudioSource>();

            if ( !_audioSource )
            {
                var parentAudioSource = GetComponentInParent<AudioSource>();
                if ( parentAudioSource )
                {
                    _audioSource = gameObject.AddComponent<AudioSource>();
                    AudioHelper.CloneAudioSource(parentAudioSource, _audioSource);
                    _audioSource.volume = 1f; // Since we're now a somewhat independent audio source, this is an important fix to prevent "double dipping" in volume levels.
                }
                else
                {
                    Debug.LogError($"{gameObject} does not have an AudioSource, and none found in parents");
                    // With no source found, PlayRandom and UpdateVolume later return immediately.
                    return;
                }
            }

            _audioSource.playOnAwake = false;
            _audioSource.loop = false;
            // The base volume is taken from the source only while it is still zero, and later
            // volume updates scale from it rather than compounding.
            if ( _audioSourceInitialVolume == 0)
            {
                _audioSourceInitialVolume = _audioSource.volume;
            }

            _audioSource.ConnectMixerIfNotConnected();
        }

        public void PlayRandom()
        {
            if ( !_audioSource )
            {
                return;
            }

            var playbackTime = Time.time;

            // Example: with minRetriggerTime 0.2 and the last play at 5.0 s, a call at 5.1 s is
            // ignored and a call at 5.3 s plays.
            if (playbackTime - timeOfLastTrigger < minRetriggerTime )
            {
                return;
            }

            timeOfLastTrigger = playbackTime;

            UpdateVolume();

            _audioSource.pitch = Random.Range(PitchRange.x, PitchRange.y);

            if ( oneShot )
            {
                // Clips needs at least one entry. The integer Random.Range excludes its upper
                // bound, so every drawn index is valid, but an empty array throws.
                _audioSource.PlayOneShot(Clips[Random.Range(0, Clips.Count())]);
            }
            else
            {
                _audioSource.clip = Clips[Random.Range(0, Clips.Count())];

                _audioSource.Play();
            }
        }

        private void UpdateVolume()
        {
            if (!_audioSource)
            {
                return;
            }

            _audioSource.volume = _audioSourceInitialVolume * AudioHelper.DecibelToLinear(dBVolume);
        }
    }
}
