/*
 * Plays game music through one pooled AudioSource and keeps the shared MusicQueue asset in step
 * with it. Start spawns and configures the source, subscribes to character quality changes and
 * clears the queue, and Update then writes playback progress into the queue every frame.
 * QueueMusic either starts a track through the StartQueue coroutine or parks it in Queue.Next, and
 * StartQueue promotes Next when a non-looping track nears its end. PlayInterrupt fades the current
 * track out before forcing a new one in, which is how terror music takes over and how location
 * music returns.
 */
using System;
using System.Collections;
using System.Linq;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Audio.Classes;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Pools;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Audio.Services {
    public class MusicService : MonoBehaviour, IMusicService, IAffectsVolume {
        [Inject] private readonly ILogger _logger;
        [Inject] private MusicSourcePool _factory;
        
        /// <summary>
        /// MUSIC_VOL must name an exposed parameter on Mixer for SetVolume, SetAndSaveVolume and
        /// CurrentVolume to reach the music volume.
        /// </summary>
        public string AUDIO_DIR = "Audio/";
        public string MIXER_PATH = "Mastering/Master";
        public string TRACKLIST = "MusicTracklist";
        public string MUSIC_MIXER_NAME = "Music";
        public string MUSIC_VOL = "MusicVolume";
        
        public AudioMixer Mixer;
        private AudioSource _musicTrack;
        
        [Space]
        public int DEFAULT_PRIORITY = 8;
        public float DEFAULT_DELAY = 3f;
        public float DEFAULT_FADEOUT = 2f;
        
        private MusicTracks _trackListing;
        public MusicTracks TrackListing {
            get {
                // Loaded from Resources at AUDIO_DIR + TRACKLIST on first access
                // ("Audio/MusicTracklist" with the defaults), then cached. A null result is loaded
                // again on the next access.
                return _trackListing ?? (_trackListing = Resources.Load<MusicTracks>(AUDIO_DIR + TRACKLIST));
            }
        }

        public bool LoopMusic;
        private System.IDisposable _musicQueued;
        /// <summary>
        /// Handle to the running StartQueue coroutine, kept so it can be stopped before another one
        /// starts.
        /// </summary>
        private Coroutine _queueRoutine;
        public MusicQueue Queue;
        
        [Inject] private IPreferencesService _preferencesService;
        [Inject] private readonly ICharacterService _characterService;
        [Inject] private readonly ICharacterObservable _characterObservable;
        [Inject] private readonly IWellKnownQualityProvider _wkqp;
        [Inject] private readonly ISFXService _sfxService;
        [Inject] private readonly IWorldDataRepository _wdr;

        private bool _terrorMusicPlaying;

        /// <summary>
        /// Example: 30 s into a 120 s clip gives Progress 0.25. This depends on _musicTrack from
        /// Start, which Unity runs before the first Update.
        /// </summary>
        void Update () {
            if (_musicTrack.clip != null) {
                Queue.Progress = _musicTrack.time / _musicTrack.clip.length;
            } else {
                Queue.Progress = 0f;
            }
        }
        
        void Start () {
            Initialize();
        }

        /// <summary>
        /// The source must exist before the subscriptions can fire, because their handlers end in
        /// PlayInterrupt, which uses it.
        /// </summary>
        void Initialize () {
            _musicTrack = InitAudioSource();
            SetupTerrorObservables();
            Queue.Reset();
        }

        /// <summary>
        /// A change to the Condition quality may cut terror music short with a sting, and a change
        /// to the Terror quality re-evaluates whether terror music should play.
        /// </summary>
        void SetupTerrorObservables () {
            _characterObservable.WhenQualityLevelChange
                .Where(x => x.AssociatedQuality == _wkqp.Condition())
                .Subscribe(x => {
                    StopAndTickOverMusic();
                });

            _characterObservable.WhenQualityLevelChange
                .Where(x => x.AssociatedQuality == _wkqp.Terror())
                .Subscribe(x => {
                    CheckTerror();
                });
        }

        void CheckTerror () {
            // Terror at or above 90 starts the terror music, and once it is playing only a drop
            // below 90 ends it. For example, 95 starts it, 92 keeps it, and 85 schedules the stop.
            const int terrorTrigger = 90;
            if (_terrorMusicPlaying) {
                if (_characterService
                        .CurrentCharacter
                        .GetEffectiveQualityLevel(_wkqp.Terror()) < terrorTrigger) {
                    // The stop runs 60 frames later. StopTerrorMusic re-checks
                    // _terrorMusicPlaying, so several timers queued by repeated changes switch the
                    // music back only once.
                    Observable.TimerFrame(60).Subscribe(_ =>
                    {
                        StopTerrorMusic();
                    });
                }
            } else {
                if (_characterService
                        .CurrentCharacter
                        .GetEffectiveQualityLevel(_wkqp.Terror()) >= terrorTrigger) {
                    TriggerTerrorMusic();
                }
            }
        }

        /// <summary>
        /// The Condition level picks the terror track, which then replaces the current music with
        /// the default fade-out, no delay, and looping.
        /// </summary>
        void TriggerTerrorMusic () {
            var current = GetTerrorTrack(
                _characterService
                    .CurrentCharacter
                    .GetEffectiveQualityLevel(_wkqp.Condition()));
            PlayInterrupt(current, true);
            _terrorMusicPlaying = true;
        }

        /// <summary>
        /// Returns to the current location's music with a 3 s fade-out, a 3 s delay and no forced
        /// loop. It does nothing if terror music is not playing.
        /// </summary>
        void StopTerrorMusic () {
            if (!_terrorMusicPlaying)
            {
                return;
            }
            
            PlayInterrupt(GetCurrentLocationMusic(), DEFAULT_PRIORITY, 3f, 3f);
            _terrorMusicPlaying = false;
        }

        /// <summary>
        /// Plays the TerrorSpike effect, then switches to location music with a shorter 1 s fade
        /// and a 3 s delay. It only acts while terror music is playing.
        /// </summary>
        void StopAndTickOverMusic () {
            if (!_terrorMusicPlaying)
            {
                return;
            }

            _sfxService.Play(_sfxService.SFXList.TerrorSpike);
            PlayInterrupt(GetCurrentLocationMusic(), DEFAULT_PRIORITY, 1f, 3f);
            _terrorMusicPlaying = false;
        }

        /// <summary>
        /// Condition levels 1 to 5 map to Terror1 to Terror5, and any other value, including 0 or
        /// 6, falls back to Terror1.
        /// </summary>
        AudioClip GetTerrorTrack (int condition) {
            switch (condition) {
                case 1:
                    return TrackListing.Terror1;
                case 2:
                    return TrackListing.Terror2;
                case 3:
                    return TrackListing.Terror3;
                case 4:
                    return TrackListing.Terror4;
                case 5:
                    return TrackListing.Terror5;
                default:
                    return TrackListing.Terror1;
            }
        }

        /// <summary>
        /// Looks up the scene of the character's current generated-world segment and returns that
        /// scene's music.
        /// </summary>
        AudioClip GetCurrentLocationMusic () {
            var segment = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment();
            var scene = _wdr.GetScene(segment.SkylessScene);
            return scene.Music;
        }

        AudioSource InitAudioSource() {
            var musicTrack = _factory.Spawn();
            // Routes output to the first mixer group whose name matches MUSIC_MIXER_NAME, or to no
            // group if none matches.
            musicTrack.outputAudioMixerGroup = Mixer.FindMatchingGroups(MUSIC_MIXER_NAME).FirstOrDefault();
            musicTrack.spatialBlend = 0f;
            musicTrack.bypassEffects = true;
            // Looping is set per track in StartQueue, so the source starts out non-looping.
            musicTrack.loop = false;
            musicTrack.playOnAwake = false;
            return musicTrack;
        }
        
        /// <summary>
        /// Queues a music track with the default priority and delay.
        /// If the music clip is already in the queue, no new track will
        /// be queued. This is a convenience function for quick grab music.
        /// Use the other functions for precise control over the audio.
        /// </summary>
        /// <param name="clip">AudioClip to play</param>
        /// <param name="forceLoop">Whether or not to force looping</param>
        public void QueueMusic(AudioClip clip, bool forceLoop = false) {
            QueueMusic(clip, DEFAULT_PRIORITY, DEFAULT_DELAY, forceLoop);
        }

        /// <summary>
        /// Plays a music track with some level of customization. If
        /// the music clip is already in the queue, no new track will be queued.
        /// </summary>
        /// <param name="clip">AudioClip to play</param>
        /// <param name="priority">Music priority</param>
        /// <param name="delay">Time to wait before the track starts playing.</param>
        /// <param name="forceLoop">Whether or not to force looping</param>
        public void QueueMusic(AudioClip clip, int priority, float delay, bool forceLoop = false) {
            // A null clip returns at once and leaves the queue untouched.
            if (clip == null) {
                return;
            }

            // A clip plays at once only when nothing is playing and it differs from Current;
            // otherwise it becomes Next, unless Next already holds it. Example: with A playing,
            // queueing B sets Next to B, queueing B again changes nothing, and queueing C replaces
            // B. If nothing is playing but the clip equals Current, it goes into Next instead of
            // restarting.
            if (!Queue.IsPlaying && (Queue.Current == null || Queue.Current.Track != clip)) {
                Queue.Current = new AudioTrack(clip, priority, delay, forceLoop);
                // The queue coroutine already running is stopped before a new one starts.
                if (_queueRoutine != null) {
                    StopCoroutine(_queueRoutine);
                }
                _queueRoutine = StartCoroutine(StartQueue());
            } else {
                if (Queue.Next != null) {
                    if (Queue.Next.Track != clip) {
                        Queue.Next = new AudioTrack(clip, priority, delay, forceLoop);
                    }
                } else {
                    Queue.Next = new AudioTrack(clip, priority, delay, forceLoop);
                }
            }
        }
        /// <summary>
        /// Plays the current track after its delay. When a non-looping track
        /// finishes, the next queued track becomes current and is played.
        /// </summary>
        IEnumerator StartQueue() {
            // Uses Queue.Current as it stands when the coroutine runs, so callers set Current
            // before starting it. With no Current, it ends at once.
            if (Queue.Current == null) {
                yield break;
            }
            _musicTrack.clip = Queue.Current.Track;
            _musicTrack.loop = Queue.Current.Loops;
            // The volume is reset to 1 because FadeOutMusic and FadeOutAndPlay leave it at 0.
            _musicTrack.volume = 1;
            yield return new WaitForSeconds(Queue.Current.Delay);
                
            _musicTrack.Play();
            Queue.IsPlaying = true;

            if (!Queue.Current.Loops) {
                // Progress is polled every frame, and the track counts as finished at 99% of its
                // length, for example 198 s into a 200 s clip.
                while (_musicTrack.time / _musicTrack.clip.length < .99f) {
                    yield return null;
                }

                Queue.IsPlaying = false;
                // Next must exist and must not report IsNull. Current is then replaced by a track
                // built from Next, Next is cleared, and the coroutine starts again for the new
                // Current.
                if ((Queue.Next != null) && !Queue.Next.IsNull) {
                    Queue.Current = new AudioTrack(Queue.Next);
                    Queue.Next = null;
                    Queue.IsPlaying = false;
                    _queueRoutine = StartCoroutine(StartQueue());
                }
            }
        }

        /// <summary>
        /// Similar to QueueMusic, except it will fade out the current track and then force
        /// the passed in clip as the next one to play. Loops the clip by default.
        /// </summary>
        /// <param name="clip">Clip to play once fade is complete</param>
        public void PlayInterrupt(AudioClip clip, bool forceLoop = true) {
            PlayInterrupt(clip, DEFAULT_PRIORITY, DEFAULT_FADEOUT, 0f, forceLoop);
        }

        /// <summary>
        /// <see cref="PlayInterrupt(UnityEngine.AudioClip,bool)"/>
        /// <param name="clip">AudioClip to play</param>
        /// <param name="priority">Priority of the clip</param>
        /// <param name="fadeout">Fadeout time</param>
        /// <param name="delay">Delay before playing the clip</param>
        /// <param name="forceLoop">Whether or not to force the clip to loop</param>
        /// </summary>
        public void PlayInterrupt(AudioClip clip, int priority, float fadeout, float delay, bool forceLoop = false) {
            // Interrupting with the clip already in Current is ignored, so the music neither fades
            // nor restarts.
            if (Queue.Current != null && Queue.Current.Track != null && Queue.Current.Track == clip) {
                
                return;
            }

            var track = new AudioTrack(clip, priority, delay, forceLoop);
            // This fade coroutine is not stored in _queueRoutine, so StopMusic and PlayQueued do
            // not cancel it. When its fade ends, it replaces Current and starts the queue.
            StartCoroutine(FadeOutAndPlay(fadeout, track));
        }
        
        /// <summary>
        /// Cancelling the queue coroutine keeps Next from being promoted after the fade. With
        /// fadeTime 0, the fade loop is skipped and the music stops at once.
        /// </summary>
        public void StopMusic(float fadeTime = 0f) {
            if (_queueRoutine != null) {
                StopCoroutine(_queueRoutine);
                _queueRoutine = null;
            }
            StartCoroutine(FadeOutMusic(fadeTime));
        }

        /// <summary>
        /// Does nothing while audio is playing. Otherwise it restarts StartQueue on whatever is in
        /// Queue.Current.
        /// </summary>
        public void PlayQueued() {
            if (_musicTrack.isPlaying) {
                return;
            }
            if (_queueRoutine != null) {
                StopCoroutine(_queueRoutine);
            }
            _queueRoutine = StartCoroutine(StartQueue());
        }
        
        /// <summary>
        /// The fade always runs from volume 1 rather than the current volume. t advances by the
        /// fixed timestep once per frame, so with a 0.02 s step a 2 s fade takes 100 frames.
        /// </summary>
        IEnumerator FadeOutMusic(float fadetime) {
            var c = 0f;
            while (c < fadetime) {
                c += Time.fixedDeltaTime;
                _musicTrack.volume = Mathf.Lerp(1, 0, c / fadetime);
                yield return null;
            }
            
            _musicTrack.Stop();
            Queue.IsPlaying = false;
        }
        
        IEnumerator FadeOutAndPlay(float fadetime, AudioTrack track) {
            var c = 0f;
            while (c < fadetime) {
                c += Time.fixedDeltaTime;
                _musicTrack.volume = Mathf.Lerp(1, 0, c / fadetime);
                yield return null;
            }

            _musicTrack.Stop();
            Queue.IsPlaying = false;
            // Any track waiting in Next is discarded, so an interrupt replaces both the playing
            // music and the queued music.
            Queue.Current = track;
            Queue.Next = null;

            if (_queueRoutine != null) {
                StopCoroutine(_queueRoutine);
            }
            _queueRoutine = StartCoroutine(StartQueue());
        }

        /// <summary>
        /// Converts the linear percent to decibels for the mixer parameter without saving it.
        /// SetAndSaveVolume below also stores the percent in preferences.
        /// </summary>
        public void SetVolume(float percent) {
            Mixer.SetFloat(MUSIC_VOL, AudioHelper.LinearToDecibel(percent));
        }

        public void SetAndSaveVolume(float percent) {
            Mixer.SetFloat(MUSIC_VOL, AudioHelper.LinearToDecibel(percent));
            _preferencesService.MusicVol = percent;
        }

        /// <summary>
        /// Reads the mixer parameter in decibels and converts it back to the linear scale that
        /// SetVolume takes.
        /// </summary>
        public float CurrentVolume() {
            float vol;
            Mixer.GetFloat(MUSIC_VOL, out vol);
            vol = AudioHelper.DecibelToLinear(vol);
            return vol;
        }

        public void ToggleLoop(bool shouldLoop) {
            LoopMusic = shouldLoop;
            // The loop flag is saved to preferences as 1 or 0.
            _preferencesService.MusicLoop = System.Convert.ToInt32(shouldLoop);
        }
    }
}
