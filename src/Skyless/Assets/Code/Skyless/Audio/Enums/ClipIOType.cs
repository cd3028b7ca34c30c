namespace Skyless.Assets.Code.Skyless.Audio.Enums
{
    /// <summary>
    /// How a looped sound starts or ends: at once, with a fade, or with a clip of its own.
    /// </summary>
    public enum ClipIOType
    {
        Cut,
        Fade,
        PlayClip
    }
}
