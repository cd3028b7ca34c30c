/*
 * Extends IPresenter for presenters that live in a UI panel. It adds a settable PanelOrder
 * location, a HasSecondary flag, show and hide, injectable show and hide actions, and a getter for
 * the hide action.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPanelPresenter : IPresenter, IDisposable
    {
        PanelOrder CurrentLocation { get; set; }
        bool HasSecondary { get; }
        void Show();
        void Hide();
        void SetToggleFunctions(Action show, Action hide);
        Action ReturnHideAction();
    }
}
