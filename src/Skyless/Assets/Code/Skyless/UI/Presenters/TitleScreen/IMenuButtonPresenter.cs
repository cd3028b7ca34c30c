/*
 * Declares a menu button. Clicks arrive as an IObservable<Unit>, and the label, interactable
 * state, deactivation and selection state are controlled through its members.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public interface IMenuButtonPresenter : IPresenter
    {
        IObservable<Unit> WhenClickButton { get; }

        string ButtonText { get; set; }

        void DeactivateButton();

        void SetButtonInteractable(bool interactable);

        Button Button { get; set; }

        bool CurrentlySelected { get; }
    }
}
