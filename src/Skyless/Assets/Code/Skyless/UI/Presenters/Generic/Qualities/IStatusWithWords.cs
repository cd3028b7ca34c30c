using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    /// <summary>
    /// One quality shown with its icon, its name and the words for its level.
    /// </summary>
    public interface IStatusWithWords : IPresenter
    {
        Button Button { get; }
        /// <summary>
        /// nameOnly leaves out the level words.
        /// </summary>
        void Setup(PossessionPresentation presentation, bool nameOnly);
    }
}
