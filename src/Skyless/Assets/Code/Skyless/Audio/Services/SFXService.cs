/*
 * Plays one-shot sound effects on sources taken from an injected pool, tracks them in a list and
 * returns each to the pool from Update once it stops. Two sources of its own, created by Init,
 * serve the looping atmosphere and menu selections; Init also pushes the saved SFX and environment
 * volumes from preferences into the mixer as decibels. Volume setters convert linear values
 * through AudioHelper, and snapshot changes load a snapshot list from Resources on first use. The
 * injected pool and preferences must be in place before Init or any play call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Pools;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Services
{
    /// <summary>
    /// Plays sound effects on pooled sources (each goes back to the pool when it ends), keeps one
    /// looping atmosphere source, and sets the mixer's volumes and snapshots.
    /// </summary>
    public class SFXService : MonoBehaviour, ISFXService
    {
        public const string SfxListPath = "Audio/SFXList";
        public const string SnapshotListPath = "Audio/SnapshotList";
        public const string SfxVolume = "SFXVolume";
        public const string EnvironmentVolume = "EnvironmentVolume";
        public const string SfxGroup = "SFX";
        public const string EnvironmentGroup = "Environment";
        public const float SnapshotTransitionTime = 0.5f;

        [Inject] private SFXSourcePool _pool;
        [Inject] private IPreferencesService _preferencesService;

        /// <summary>
        /// Optional; when unset, CurrentMixer falls back to the mixer AudioHelper loads from
        /// Resources.
        /// </summary>
        public AudioMixer Mixer;

        private readonly List<AudioSource> _playing = new List<AudioSource>();
        private AudioSource _atmosphere;
        private AudioSource _select;
        private SFXList _sfxList;
        private SnapshotList _snapshots;
        private Coroutine _atmosphereFade;

        public SFXList SFXList => _sfxList ?? (_sfxList = Resources.Load<SFXList>(SfxListPath));

        private AudioMixer CurrentMixer => Mixer != null ? Mixer : AudioHelper.Mixer;

        /// <summary>
        /// Makes the atmosphere and menu sources and applies the saved volumes.
        /// </summary>
        public void Init()
        {
            // Sources are created on the first call only, but the saved volumes are applied on
            // every call, including the calls made from PlaySelectSfx and SetAtmosphere.
            if (_atmosphere == null)
            {
                _atmosphere = NewSource("Atmosphere", true, EnvironmentGroup);
                _select = NewSource("Select", false, SfxGroup);
            }
            SetVolume(_preferencesService.SFXVol);
            CurrentMixer.SetFloat(EnvironmentVolume, AudioHelper.LinearToDecibel(_preferencesService.EnviromentVol));
        }

        private void Update()
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited.
            for (int i = _playing.Count - 1; i >= 0; i--)
            {
                if (!_playing[i].isPlaying)
                {
                    _pool.Despawn(_playing[i]);
                    _playing.RemoveAt(i);
                }
            }
        }

        public void Play(SoundDefinition sound, bool varyPitch = true)
        {
            if (sound == null || sound.Clips == null || sound.Clips.Length == 0)
            {
                return;
            }
            // The int overload of Random.Range excludes its maximum, so any index from 0 to Length
            // - 1 can come up; the float overload used for pitch includes both ends, and the
            // default range of 1 to 1 gives pitch 1.
            var clip = sound.Clips[Random.Range(0, sound.Clips.Length)];
            var pitch = varyPitch ? Random.Range(sound.PitchRange.x, sound.PitchRange.y) : 1f;
            // The definition's decibels become a linear source volume, e.g. -6 dB gives about 0.5
            // and 0 dB gives 1.
            PlayOnPool(clip, AudioHelper.DecibelToLinear(sound.VolumeDb), pitch);
        }

        public void Play(AudioClip clip, bool varyPitch = true)
        {
            if (clip == null)
            {
                return;
            }
            // A bare clip plays at volume 1 and pitch 1 whatever varyPitch says.
            PlayOnPool(clip, 1f, 1f);
        }

        /// <summary>
        /// Menu selection sounds share one source, so a new one cuts the last short.
        /// </summary>
        public void PlaySelectSfx(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            // Makes sure the select source exists before it is used.
            Init();
            _select.Stop();
            _select.clip = clip;
            _select.Play();
        }

        /// <summary>
        /// The atmosphere loops until stopped; setting the clip already playing only changes its
        /// volume.
        /// </summary>
        public void SetAtmosphere(AudioClip clip, float volume)
        {
            Init();
            // A running fade is cancelled first; otherwise it would keep lowering the volume set
            // below and then stop the new clip.
            if (_atmosphereFade != null)
            {
                StopCoroutine(_atmosphereFade);
                _atmosphereFade = null;
            }
            _atmosphere.volume = volume;
            // A null clip only changes the volume, leaving whatever is loaded on the source.
            if (clip == null || (_atmosphere.clip == clip && _atmosphere.isPlaying))
            {
                return;
            }
            _atmosphere.clip = clip;
            _atmosphere.Play();
        }

        public void StopAtmosphere(float fadeTime)
        {
            // Nothing to fade if the atmosphere was never created or is silent; a second call
            // restarts the fade from the current volume.
            if (_atmosphere == null || !_atmosphere.isPlaying)
            {
                return;
            }
            if (_atmosphereFade != null)
            {
                StopCoroutine(_atmosphereFade);
            }
            _atmosphereFade = StartCoroutine(FadeOutAtmosphere(fadeTime));
        }

        public void ChangeSnapshot(SnapshotType snapshot)
        {
            if (_snapshots == null)
            {
                _snapshots = Resources.Load<SnapshotList>(SnapshotListPath);
            }
            if (_snapshots == null)
            {
                return;
            }
            // Any value other than DipEnvironment selects the default snapshot.
            var target = snapshot == SnapshotType.DipEnvironment ? _snapshots.DipEnvironment : _snapshots.Default;
            if (target != null)
            {
                target.TransitionTo(SnapshotTransitionTime);
            }
        }

        public void SetVolume(float percent)
        {
            // E.g. 0.5 gives about -6 dB; anything up to 0.0001, including 0, gives the -80 dB
            // floor.
            CurrentMixer.SetFloat(SfxVolume, AudioHelper.LinearToDecibel(percent));
        }

        public void SetAndSaveVolume(float percent)
        {
            SetVolume(percent);
            _preferencesService.SFXVol = percent;
        }

        public float CurrentVolume()
        {
            float db;
            CurrentMixer.GetFloat(SfxVolume, out db);
            // Reads the mixer back, so after SetVolume(0) this reports 0.0001 rather than 0.
            return AudioHelper.DecibelToLinear(db);
        }

        public void SetAndSaveEnviromentVolume(float percent)
        {
            CurrentMixer.SetFloat(EnvironmentVolume, AudioHelper.LinearToDecibel(percent));
            _preferencesService.EnviromentVol = percent;
        }

        private void PlayOnPool(AudioClip clip, float volume, float pitch)
        {
            var source = _pool.Spawn();
            source.transform.SetParent(transform, false);
            source.ConnectMixerIfNotConnected();
            // Looping is forced off so the clip ends and Update can return the source to the pool.
            source.loop = false;
            source.clip = clip;
            source.volume = volume;
            source.pitch = pitch;
            source.Play();
            _playing.Add(source);
        }

        /// <summary>
        /// A source of its own on the mixer's group of that name (the environment volume sets the atmosphere's).
        /// </summary>
        private AudioSource NewSource(string sourceName, bool loop, string group)
        {
            var go = new GameObject(sourceName);
            go.transform.SetParent(transform, false);
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = loop;
            // FirstOrDefault leaves the group null when the mixer has none by that name, and the
            // next call then routes the source to the SFX group or the master.
            source.outputAudioMixerGroup = CurrentMixer.FindMatchingGroups(group).FirstOrDefault();
            source.ConnectMixerIfNotConnected();
            return source;
        }

        private IEnumerator FadeOutAtmosphere(float fadeTime)
        {
            var start = _atmosphere.volume;
            var t = 0f;
            // Volume falls linearly and ends at 0, e.g. from 0.8 over 2 seconds it is 0.4 after
            // one; a fadeTime of 0 skips the loop and stops at once.
            while (t < fadeTime)
            {
                t += Time.deltaTime;
                _atmosphere.volume = Mathf.Lerp(start, 0, t / fadeTime);
                yield return null;
            }
            _atmosphere.Stop();
            _atmosphereFade = null;
        }
    }
}
