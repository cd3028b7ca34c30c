/*
 * Loops MainClip on an AudioSource and lets the inspector choose how it starts and stops: a hard
 * cut, a volume fade, or a one-shot intro or outro clip played on a second source while the loop
 * fades. OnEnable finds or clones the AudioSource, sets its base volume from dBVolume, and creates
 * the second source when a clip transition is chosen. It then starts playback if PlayOnAwake is
 * set. ToggleAudio is the single switch, and StartAudio and StopAudio dispatch on IntroType and
 * OutroType to coroutines that share _maxVolume as the fade ceiling.
 */
using System.Collections;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors {
    public class AudioLooper : MonoBehaviour {
        /// <summary>
        /// Attenuation in decibels, converted by AudioHelper.DecibelToLinear and multiplied into
        /// the source's starting volume in UpdateVolume.
        /// </summary>
        [Range(-96, 0)]
        public float dBVolume;
        public ClipIOType IntroType;
        /// <summary>
        /// The ShowIf attributes name the predicate methods below by string, so the inspector shows
        /// a fade length or a clip only when the chosen type uses it.
        /// </summary>
        [ShowIf("IsFadeIn", true)]
        public float FadeIn;
        [ShowIf("IsClipIn", true)]
        public AudioClip IntroClip;
        [Space(10)]
        public AudioClip MainClip;
        [Space(10)]
        public ClipIOType OutroType;
        [ShowIf("IsFadeOut", true)]
        public float FadeOut;
        [ShowIf("IsClipOut", true)]
        public AudioClip OutroClip;
        [Space(10)]
        public bool PlayOnAwake;
        /// <summary>
        /// Seconds of overlap for clip transitions: the main loop starts this long before the intro
        /// clip ends, and fades out over this long while the outro clip plays.
        /// </summary>
        public float crossfadeTime = 2.5f;
        
        private AudioSource _audioSource;
        /// <summary>
        /// Second source created by SetPoolSource only when IntroType or OutroType is PlayClip;
        /// StartWithClip and StopWithClip play their one-shots on it.
        /// </summary>
        private AudioSource _audioPoolSource;
        private bool _isPlaying;
        private float _maxVolume;
        /// <summary>
        /// The source's volume before dBVolume scaling, captured once so a later enable does not
        /// scale an already scaled value.
        /// </summary>
        private float _audioSourceInitialVolume;
        
        [Inject] private readonly ISFXService _sfxService;
        
        bool IsCutIn () { return IntroType == ClipIOType.Cut; }
        bool IsFadeIn() { return IntroType == ClipIOType.Fade; }
        bool IsClipIn() { return IntroType == ClipIOType.PlayClip; }
        bool IsCutOut () { return OutroType == ClipIOType.Cut; }
        bool IsFadeOut() { return OutroType == ClipIOType.Fade; }
        bool IsClipOut() { return OutroType == ClipIOType.PlayClip; }
        
        [ButtonGroup("controls")]
        void Play() {
            ToggleAudio(true);
        }

        [ButtonGroup("controls")]
        void Stop() {
            ToggleAudio(false);
        }

        void OnEnable() {
            _audioSource = GetComponent<AudioSource>();
            // With no AudioSource here, one is added and copied from the nearest parent's. With
            // none in the parents either, _audioSource stays unset and ToggleAudio and SetPitch
            // return early.
            if (!_audioSource) {
                var parentSource = GetComponentInParent<AudioSource>();
                if (parentSource) {
                    _audioSource = gameObject.AddComponent<AudioSource>();
                    AudioHelper.CloneAudioSource(parentSource, _audioSource);
                } else {
                    Debug.LogError(gameObject + " does not have an AudioSource, and none found in parents");
                    return;
                }
            }

            // Zero doubles as "not yet captured". Example: a source at 0.8 with
            // DecibelToLinear(dBVolume) giving 0.5 ends at 0.4, and a second enable reuses the
            // stored 0.8 instead of reading back 0.4.
            if (_audioSourceInitialVolume == 0) {
                _audioSourceInitialVolume = _audioSource.volume;
                UpdateVolume();
            }
            _audioSource.playOnAwake = false;
            _audioSource.loop = true;
            // Restores the scaled volume. _maxVolume is the ceiling that fade-ins lerp toward.
            UpdateVolume();
            AudioHelper.ConnectMixerIfNotConnected(_audioSource);

            if (IntroType == ClipIOType.PlayClip || OutroType == ClipIOType.PlayClip) {
                SetPoolSource();
            }
            ToggleAudio(PlayOnAwake);
        }

        void UpdateVolume() {
            if (!_audioSource) {
                return;
            }
			_audioSource.volume = _audioSourceInitialVolume * AudioHelper.DecibelToLinear(dBVolume);
			_maxVolume = _audioSource.volume;
        }
        
        /// <summary>
        /// Copies the spatial settings and mixer group of the main source, so the one-shots are
        /// heard from the same place and bus, at _maxVolume.
        /// </summary>
        void SetPoolSource() {
            _audioPoolSource = gameObject.AddComponent<AudioSource>();
            _audioPoolSource.spatialBlend = _audioSource.spatialBlend;
            _audioPoolSource.rolloffMode = _audioSource.rolloffMode;
            _audioPoolSource.minDistance = _audioSource.minDistance;
            _audioPoolSource.maxDistance = _audioSource.maxDistance;
            _audioPoolSource.volume = _maxVolume;
            _audioPoolSource.playOnAwake = false;
            _audioPoolSource.outputAudioMixerGroup = _audioSource.outputAudioMixerGroup;
        }
        
        void OnDisable() {
            StopAll();
        }

        void OnDestroy() {
            StopAll();
        }

        public void SetPitch (float pitch) {
            if (!_audioSource) {
                return;
            }
            _audioSource.pitch = pitch;
        }
        
        public void ToggleAudio(bool shouldPlay) {
            if (!_audioSource) {
                return;
            }
            
            // Audio starts or stops only on a change of state, so ToggleAudio(true) while already
            // playing does not restart the loop.
            if (shouldPlay && !_isPlaying) {
                StartAudio();
            }

            if (!shouldPlay && _isPlaying) {
                StopAudio();
            }
            _isPlaying = shouldPlay;
        }

        void StartAudio () {
            switch (IntroType)  {
                case ClipIOType.Cut:
                    StartMain();
                    break;
                case ClipIOType.Fade:
                    // Cancelling coroutines first stops a running fade-out from competing with the
                    // fade-in for the volume.
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndPlay(FadeIn));
                    break;
                case ClipIOType.PlayClip:
                    StartWithClip();
                    break;
                default:
                    break;
            }
        }

        void StartWithClip () {
            _audioPoolSource.PlayOneShot(IntroClip);
            StopAllCoroutines();
            // Example: a 10 s intro with crossfadeTime 2.5 starts the main loop at 7.5 s, and it
            // reaches _maxVolume at 10 s.
            StartCoroutine(CrossfadeIntroClip(IntroClip.length - crossfadeTime));
        }

        IEnumerator FadeInAndPlay(float fadeIn) {
            var t = 0f;

            _audioSource.clip = MainClip;
            _audioSource.Play();
            
            while (t < fadeIn) {
                // t grows by the fixed timestep once per rendered frame. Mathf.Lerp clamps its
                // factor, so the last step lands exactly on _maxVolume.
                t += Time.fixedDeltaTime;
                _audioSource.volume = Mathf.Lerp(0, _maxVolume, t / FadeIn);
                yield return null;
            }
        }

        IEnumerator CrossfadeIntroClip(float waitTime) {
            yield return new WaitForSeconds(waitTime);
            
            var t = 0f;

            _audioSource.clip = MainClip;
            _audioSource.Play();
            
            while (t < crossfadeTime) {
                t += Time.fixedDeltaTime;
                _audioSource.volume = Mathf.Lerp(0, _maxVolume, t / crossfadeTime);
                yield return null;
            }
        }

        IEnumerator FadeOutAndStop(float fadeOut) {
            var t = 0f;
            // The fade starts from the source's current volume, so an interrupted fade-in fades
            // out from its partial level. Unlike the fade-ins, this one advances by frame time.
            var curVol = _audioSource.volume;
            
            while (t < fadeOut) {
                t += Time.deltaTime;
                _audioSource.volume = Mathf.Lerp(curVol, 0, t / fadeOut);
                yield return null;
            }
            
            _audioSource.Stop();
        }

        void StartMain () {
            if (!_audioSource) {
                return;
            }
            _audioSource.clip = MainClip;
            // Returns any pitch set through SetPitch to normal.
            _audioSource.pitch = 1;
            _audioSource.Play();
        }

        void StopAudio() {
            switch (OutroType) {
                case ClipIOType.Cut:
                    _audioSource.Stop();
                    break;
                case ClipIOType.Fade:
                    StopAllCoroutines();
                    StartCoroutine(FadeOutAndStop(FadeOut));
                    break;
                case ClipIOType.PlayClip:
                    StopWithClip();
                    break;
                default:
                    break;
            }
        }
        
        void StopWithClip () {
            _audioPoolSource.PlayOneShot(OutroClip);
            StopAllCoroutines();
            StartCoroutine(FadeOutAndStop(crossfadeTime));
        }
        
        void StopAll () {
            // A hard stop with no outro. Clearing _isPlaying lets the next OnEnable start playback
            // again through ToggleAudio.
            StopAllCoroutines();
            _audioSource.Stop();
            _isPlaying = false;
        }
    }
}
