/*
 * Carries an image and a URL, both as settable strings, for one advert.
 */
namespace Skyless.Assets.Code.Skyless.Game
{
    public class TitleScreenAdvert
    {
        public string Image { get; set; }
        public string Url { get; set; }
    }
}
