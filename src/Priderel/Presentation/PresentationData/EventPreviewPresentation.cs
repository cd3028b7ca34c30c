using Priderel.Core;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A storylet as offered before it is entered: locked when the character does not meet its
    /// requirements. The description is the teaser when there is one.
    /// </summary>
    public class EventPreviewPresentation
    {
        public EventPreviewPresentation(Event theEvent, Character character, IStoryFormatter formatter)
        {
            Id = theEvent.Id;
            Name = theEvent.Name;
            var text = string.IsNullOrEmpty(theEvent.Teaser) ? theEvent.Description : theEvent.Teaser;
            Description = formatter == null ? text : formatter.ReplaceAllTokens(text, character);
            Image = theEvent.Image;
            IsLocked = character != null && !theEvent.OpenFor(character);
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public bool IsLocked { get; set; }
    }
}
