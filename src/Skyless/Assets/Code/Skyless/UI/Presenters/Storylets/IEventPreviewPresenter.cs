/*
 * Declares a preview of one event, set up with an EventPreviewPresentation and a click callback,
 * and exposing a settable Button.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using System;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IEventPreviewPresenter : IPresenter
    {
        void Initialize(EventPreviewPresentation item, Action onClick);

        Button Button { get; set; }
    }
}
