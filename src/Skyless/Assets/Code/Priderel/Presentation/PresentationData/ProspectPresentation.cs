/*
 * Copies one prospect into a flat, settable view for the bazaar; unlike the other fields, the
 * remaining demand is passed in by the caller rather than read from the prospect.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A prospect as shown in the bazaar: locked when the character does not meet its
    /// requirements; Demand is how many deliveries are still wanted.
    /// </summary>
    public class ProspectPresentation
    {
        public ProspectPresentation(Prospect prospect, Character character, IStoryFormatter formatter, int demand)
        {
            Id = prospect.Id;
            Name = prospect.Name;
            // A null formatter leaves the description's tokens unreplaced.
            Description = formatter == null ? prospect.Description : formatter.ReplaceAllTokens(prospect.Description, character);
            Payment = prospect.Payment;
            Demand = demand;
            // A null character yields an unlocked view regardless of the prospect's requirements.
            IsLocked = character != null && !prospect.OpenFor(character);
            // Only requirements whose quality resolved become views, each judged against the same
            // character.
            QualityRequirements = prospect.QualitiesRequired
                .Where(x => x.AssociatedQuality != null)
                .Select(x => new QRequirementPresentation(x, character)).ToList();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Payment { get; set; }
        public int Demand { get; set; }
        public bool IsLocked { get; set; }
        public IList<QRequirementPresentation> QualityRequirements { get; set; }
    }
}
