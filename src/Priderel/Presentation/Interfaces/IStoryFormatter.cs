using Priderel.Core;
using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Presentation.Interfaces
{
    /// <summary>
    /// Formats story text and result messages for the player.
    /// </summary>
    public interface IStoryFormatter : IResultFormatter
    {
        /// <summary>
        /// The text with its quality tokens ([q:id], [qb:id], [rs:id], [ro:id]) replaced by the
        /// character's levels; with no character the text is returned as it is.
        /// </summary>
        string ReplaceAllTokens(string text, Character character);
    }
}
