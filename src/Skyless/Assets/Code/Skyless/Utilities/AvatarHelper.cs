/*
 * Holds avatar constants: a default avatar path, the avatar file name, a storage root folder name
 * and a 300 by 300 image size. Being const, these values are compiled into every place that uses
 * them.
 */
namespace Skyless.Assets.Code.Skyless.Utilities
{
    public static class AvatarHelper
    {
        public const string DEFAULT_AVATAR = "PriderelIcons/avatar_default";
        public const string AVATAR_NAME = "avatar.png";
        public const string STORAGE_ROOT = "characterrepository";
        public const int IMAGE_WIDTH = 300;
        public const int IMAGE_HEIGHT = 300;
    }
}
