/*
 * Declares a journal objective entry, filled once through Init from a PossessionPresentation.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public interface IObjectivePresenter : IPresenter
    {
        void Init(PossessionPresentation presentation);
    }
}
