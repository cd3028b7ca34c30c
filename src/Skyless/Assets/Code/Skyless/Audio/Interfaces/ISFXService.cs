using Skyless.Assets.Code.Skyless.Audio.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    /// <summary>
    /// Sound effects, the looping atmosphere of the current place, and the mixer snapshot.
    /// </summary>
    public interface ISFXService : IAffectsVolume
    {
        SFXList SFXList { get; }

        void Init();

        /// <summary>
        /// Plays one of the definition's clips; with varyPitch its pitch is drawn from the
        /// definition's range. A null definition plays nothing.
        /// </summary>
        void Play(SoundDefinition sound, bool varyPitch = true);
        void Play(AudioClip clip, bool varyPitch = true);
        void PlaySelectSfx(AudioClip clip);

        void SetAtmosphere(AudioClip clip, float volume);
        void StopAtmosphere(float fadeTime);
        void ChangeSnapshot(SnapshotType snapshot);

        void SetAndSaveEnviromentVolume(float percent);
    }
}
