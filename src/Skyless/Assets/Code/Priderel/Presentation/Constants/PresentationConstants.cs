namespace Skyless.Assets.Code.Priderel.Presentation.Constants
{
    public static class PresentationConstants
    {
        /// <summary>
        /// The group of a quality with no group tag (lower case, as groups are compared lower
        /// cased).
        /// </summary>
        public const string DEFAULT_QUALITY_GROUP_TAG = "default";
    }
}
