/*
 * Contract for a quality preview with a settable button, set up from a PossessionPresentation.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IQualityPreviewPresenter : IPresenter
    {
        Button Button { get; set; }
        void Init(PossessionPresentation presentation);
    }
}
