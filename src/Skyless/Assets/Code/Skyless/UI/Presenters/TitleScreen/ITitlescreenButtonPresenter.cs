/*
 * Declares a title-screen button. It reports clicks as a Unit stream and selection as a
 * PointerEventData stream, with a settable label and interactable state.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public interface ITitlescreenButtonPresenter : IPresenter
    {
        IObservable<Unit> WhenClickButton { get; }

        IObservable<PointerEventData> WhenSelectButton { get; }

        string ButtonText { get; set; }

        void SetInteractable(bool interactable);
    }
}
