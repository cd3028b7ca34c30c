using System.Net;
using System.Text.RegularExpressions;

namespace Priderel.Core.Utility
{
    public static class StringExtensions
    {
        static readonly Regex Tags = new Regex("<[^>]*>");

        /// <summary>
        /// The text with its HTML tags removed and its entities decoded; null stays null.
        /// </summary>
        public static string WithoutHtml(this string text)
        {
            if (text == null)
                return null;
            return WebUtility.HtmlDecode(Tags.Replace(text, string.Empty));
        }
    }
}
