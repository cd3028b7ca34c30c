using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    /// <summary>
    /// Plays the views' click sounds through the sound effects service. The one the installer makes
    /// registers itself with the ServiceLocator for views that are not injected.
    /// </summary>
    public class UiSoundBehaviour : MonoBehaviour
    {
        [Inject]
        private ISFXService _sfxService;

        /// <summary>
        /// The first one made (the installer's) stays registered; others only serve their own
        /// views.
        /// </summary>
        private void Awake()
        {
            if (ServiceLocator.AudioController == null)
            {
                ServiceLocator.AudioController = this;
            }
        }

        private void OnDestroy()
        {
            if (ServiceLocator.AudioController == this)
            {
                ServiceLocator.AudioController = null;
            }
        }

        /// <summary>
        /// varyPitch plays the clip as an ordinary effect with a varied pitch; otherwise it plays
        /// as a select sound.
        /// </summary>
        public void PlaySelectSfx(AudioClip clip, bool varyPitch = false)
        {
            if (clip == null)
                return;
            if (varyPitch)
            {
                _sfxService.Play(clip, true);
            }
            else
            {
                _sfxService.PlaySelectSfx(clip);
            }
        }
    }
}
