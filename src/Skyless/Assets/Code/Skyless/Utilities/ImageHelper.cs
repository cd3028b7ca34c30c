/*
 * Loads icon sprites from Resources by name, with a default for each size when the named icon is
 * missing. Paths are built from the base icon folder, then a size subfolder, then the icon name.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
    public static class ImageHelper
    {
        public static int DefaultIconSize = 290;
        public static float EventPreviewIconSize = 80f;

        private static string _iconPath = "PriderelIcons/";
        private static string _ambientIconSubdir = "ambient/";
        private static string _normalIconSubdir = "standard/";
        private static string _smallIconSubdir = "small/";
        private static string _defaultIcon = "default";
        private static string _defaultAmbientIcon = "default_ambience";

        /// <summary>
        /// Example: "foo".GetIcon(IconSize.Small) loads small/foo under the icon folder and, if
        /// that is absent, small/default. Ambient falls back to default_ambience in the ambient
        /// folder.
        /// </summary>
        public static Sprite GetIcon(this string iconName, IconSize size = IconSize.Normal)
        {
            var iconSubDir = _normalIconSubdir;

            switch ( size )
            {
                case IconSize.Small:
                    iconSubDir = _smallIconSubdir;
                    break;
                case IconSize.Ambient:
                    iconSubDir = _ambientIconSubdir;
                    break;
            }

            var icon = Resources.Load<Sprite>(_iconPath + iconSubDir + iconName);

            if ( icon != null )
                return icon;

            // Each fallback stays in the size subfolder chosen above; if the default is missing
            // too, null is returned.
            switch ( size )
            {
                case IconSize.Small:
                    icon = Resources.Load<Sprite>(_iconPath + iconSubDir + _defaultIcon);
                    break;
                case IconSize.Ambient:
                    icon = Resources.Load<Sprite>(_iconPath + iconSubDir + _defaultAmbientIcon);
                    break;
                case IconSize.Normal:
                    icon = Resources.Load<Sprite>(_iconPath + iconSubDir + _defaultIcon);
                    break;
            }
            return icon;
        }

        /// <summary>
        /// Always uses the standard subfolder, with its default icon as the fallback.
        /// </summary>
        public static Sprite GetCharacterCreationIcon(string iconName)
        {
            var icon = Resources.Load<Sprite>(_iconPath + _normalIconSubdir + iconName) ??
                       Resources.Load<Sprite>(_iconPath + _normalIconSubdir + _defaultIcon);
            return icon;
        }

        public static Sprite GetDeathIcon(this string iconName)
        {
            // Loads straight from the icon folder, with no subfolder and no fallback, so a missing
            // name returns null.
            var icon = Resources.Load<Sprite>(_iconPath + iconName);
            return icon;
        }
    }

    /// <summary>
    /// Chooses the subfolder and the fallback icon used by GetIcon; Normal is the default.
    /// </summary>
    public enum IconSize
    {
        Small,
        Ambient,
        Normal
    }
}
