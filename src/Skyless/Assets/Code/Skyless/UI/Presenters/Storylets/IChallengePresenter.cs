/*
 * Declares a challenge view, filled once through Initialize from a ChallengePresentation.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IChallengePresenter : IPresenter
    {
        void Initialize(ChallengePresentation challenge);
    }
}
