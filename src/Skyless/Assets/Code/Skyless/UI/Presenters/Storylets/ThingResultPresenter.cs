/*
 * Shows one result line by copying a QResultPresentation's Message into its text; nothing else is
 * set.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    /// <summary>
    /// A result line about a thing gained or lost.
    /// </summary>
    public class ThingResultPresenter : Presenter, IThingResultPresenter
    {
        public HyperText Message;

        public override string PrefabPath => "Prefabs/UI/Views/Storylet/ThingResult";

        /// <summary>
        /// A null resultPresentation throws here; the message is shown unchanged.
        /// </summary>
        public void Initialize(QResultPresentation resultPresentation)
        {
            Message.text = resultPresentation.Message;
        }
    }
}
