/*
 * Declares a headline result view, filled once from a QResultPresentation, like the standard,
 * thing and objective result views.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData.ResultMessages;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IHeadlineResultPresenter : IPresenter
    {
        void Initialize(QResultPresentation resultPresentation);
    }
}
