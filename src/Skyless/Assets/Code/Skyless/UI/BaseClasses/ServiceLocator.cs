namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    /// <summary>
    /// Where views that are not injected find the UI sound player.
    /// </summary>
    public static class ServiceLocator
    {
        public static UiSoundBehaviour AudioController { get; set; }
    }
}
