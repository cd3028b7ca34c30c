using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData.ResultMessages;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    /// <summary>
    /// Contract for a standard result message.
    /// </summary>
    public interface IStandardResultPresenter :IPresenter
    {
        void Initialize(QResultPresentation resultPresentation);
    }
}
