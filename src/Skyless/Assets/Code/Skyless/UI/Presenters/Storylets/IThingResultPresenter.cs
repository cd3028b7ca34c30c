using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData.ResultMessages;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    /// <summary>
    /// Contract for a result message about a thing.
    /// </summary>
    public interface IThingResultPresenter : IPresenter
    {
        void Initialize(QResultPresentation resultPresentation);
    }
}
