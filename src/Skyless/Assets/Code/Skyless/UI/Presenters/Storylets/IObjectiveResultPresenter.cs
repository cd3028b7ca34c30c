/*
 * Declares an objective result view, filled once through Init from a QResultPresentation.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData.ResultMessages;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IObjectiveResultPresenter : IPresenter
    {
        void Init(QResultPresentation presentation);
    }
}
