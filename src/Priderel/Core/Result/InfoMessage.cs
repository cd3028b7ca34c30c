/*
 * Plain informational message; the shorter constructors fill in a default image, a default tooltip
 * and the message itself as headline.
 */
using Priderel.Core.Attributes;

namespace Priderel.Core.Result
{
    [Serializable]
    public class InfoMessage : CoreMessage
    {
        public InfoMessage(string message)
            : this(message, "exclamation", "A thing has happened!", message) { }
        public InfoMessage(string message, string image)
            : this(message, image, "A thing has happened!", message) { }
        public InfoMessage(string message, string image, string imageTooltip)
            : this(message, image, imageTooltip, message) { }

        public InfoMessage(string message, string image, string imageTooltip, string headline)
        {
            _message = message;
            Image = image;
            ImageTooltip = imageTooltip;
            // Setting Headline explicitly bypasses the base class's de-HTMLed fallback, so any
            // HTML in the message stays in the headline.
            Headline = headline;
        }
    }
}
