/*
 * Copies one bargain into a flat, settable view for the bazaar, resolving its description's tokens
 * against the character and turning each of its quality requirements into a requirement view for
 * that character.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A bargain as shown in the bazaar: locked when the character does not meet its
    /// requirements; Stock is how many are left.
    /// </summary>
    public class BargainPresentation
    {
        public BargainPresentation(Bargain bargain, Character character, IStoryFormatter formatter)
        {
            Id = bargain.Id;
            Name = bargain.Name;
            // Without a formatter the raw description is kept, tokens included.
            Description = formatter == null ? bargain.Description : formatter.ReplaceAllTokens(bargain.Description, character);
            Teaser = bargain.Teaser;
            Price = bargain.Price;
            Stock = bargain.Stock;
            // With no character nothing is locked, so the bargain is shown open until a character
            // is known.
            IsLocked = character != null && !bargain.OpenFor(character);
            // Requirements with no associated quality are dropped before the views are built, e.g.
            // three requirements with one unresolved quality give two views.
            QualityRequirements = bargain.QualitiesRequired
                .Where(x => x.AssociatedQuality != null)
                .Select(x => new QRequirementPresentation(x, character)).ToList();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Teaser { get; set; }
        public int Price { get; set; }
        public int Stock { get; set; }
        public bool IsLocked { get; set; }
        public IList<QRequirementPresentation> QualityRequirements { get; set; }
    }
}
