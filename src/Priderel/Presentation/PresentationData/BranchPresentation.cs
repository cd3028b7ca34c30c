/*
 * Snapshots a branch for display: its token-replaced description, a lock flag from its
 * requirements, and presentations for each requirement and challenge, built for the same
 * character. With a null formatter the description stays raw.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A choice as shown to the character: locked when the character does not meet its
    /// requirements.
    /// </summary>
    public class BranchPresentation
    {
        public BranchPresentation(Branch branch, Character character, IStoryFormatter formatter)
        {
            Id = branch.Id;
            Name = branch.Name;
            Description = formatter == null ? branch.Description : formatter.ReplaceAllTokens(branch.Description, character);
            Image = branch.Image;
            // With no character there is nothing to test, so the branch shows as unlocked.
            IsLocked = character != null && !branch.OpenFor(character);
            // Requirements without a quality are skipped before their presentations are built.
            QualityRequirements = branch.QualitiesRequired
                .Where(x => x.AssociatedQuality != null)
                .Select(x => new QRequirementPresentation(x, character)).ToList();
            // Challenges without a quality are skipped because ChallengePresentation reads the
            // quality's Id and Name directly.
            Challenges = branch.Challenges
                .Where(x => x.AssociatedQuality != null)
                .Select(x => new ChallengePresentation(x, character)).ToList();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public bool IsLocked { get; set; }
        public IList<QRequirementPresentation> QualityRequirements { get; set; }
        public IList<ChallengePresentation> Challenges { get; set; }
    }
}
