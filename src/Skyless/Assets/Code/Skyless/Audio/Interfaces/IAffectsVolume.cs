namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    /// <summary>
    /// A sound output whose volume the options set, as a linear 0..1 value.
    /// </summary>
    public interface IAffectsVolume
    {
        void SetVolume(float percent);
        void SetAndSaveVolume(float percent);
        float CurrentVolume();
    }
}
