using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    /// <summary>
    /// Plays a select sound through the registered UI sound player, if there is one.
    /// </summary>
    public static class SoundHelper
    {
        public static void PlaySelectSfx(AudioClip clip, bool varyPitch)
        {
            if (ServiceLocator.AudioController != null)
            {
                ServiceLocator.AudioController.PlaySelectSfx(clip, varyPitch);
            }
        }
    }
}
