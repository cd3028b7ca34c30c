/*
 * Contract for a possession entry with a settable button and possession. It is set up from a
 * presentation with flags to hide the count and for jettison, and SetButton takes a click action.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IThingPossessionPresenter : IPresenter
    {
        Button Button { get; set; }
        PossessionPresentation Possession { get; set; }
        void SetButton(Action onClick);
        void Init(PossessionPresentation presentation, bool hideCount, bool jettison = false);
    }
}
