namespace Skyless.Assets.Code.Skyless.Utilities
{
    /// <summary>
    /// The size of the icon
    /// </summary>
    public enum IconSize
    {
        /// <summary>
        /// Default size.
        /// </summary>
        Normal,

        Ambient,

        Small
    }
}
