/*
 * Snapshots an event for display together with its child branches and, when there is one, its
 * parent branch. Every branch gets the same character and formatter, so tokens and lock flags are
 * worked out the same way throughout.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// An event as shown to the character, with its choices and the choice that led to it.
    /// </summary>
    public class EventPresentation
    {
        public EventPresentation(Event theEvent, Character character, IStoryFormatter formatter)
        {
            Id = theEvent.Id;
            Name = theEvent.Name;
            // With a null formatter the raw description is kept.
            Description = formatter == null ? theEvent.Description : formatter.ReplaceAllTokens(theEvent.Description, character);
            Teaser = theEvent.Teaser;
            Image = theEvent.Image;
            // Each child branch is built now, running its own lock check and token replacement.
            ChildBranches = theEvent.ChildBranches.Select(x => new BranchPresentation(x, character, formatter)).ToList();
            // ParentBranch stays null when the event has no parent branch.
            if (theEvent.ParentBranch != null)
                ParentBranch = new BranchPresentation(theEvent.ParentBranch, character, formatter);
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Teaser { get; set; }
        public string Image { get; set; }
        public IList<BranchPresentation> ChildBranches { get; set; }
        public BranchPresentation ParentBranch { get; set; }
    }
}
