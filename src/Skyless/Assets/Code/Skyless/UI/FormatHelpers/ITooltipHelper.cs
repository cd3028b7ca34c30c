using Priderel.Core;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.FormatHelpers
{
    /// <summary>
    /// Builds tooltip text for qualities and possessions.
    /// </summary>
    public interface ITooltipHelper
    {
        string GetTooltipDescription(Quality quality);
        string GetTooltipDescription(PossessionPresentation possession);
        /// <summary>
        /// Picks a colour for an enhancement value.
        /// </summary>
        string GetColorForEnhancement(int value);
    }
}
