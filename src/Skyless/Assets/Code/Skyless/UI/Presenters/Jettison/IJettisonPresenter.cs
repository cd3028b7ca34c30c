/*
 * Declares the jettison dialog. Initialise takes the hold figure and whether cancelling is
 * allowed, and UpdateCanCancel receives the maximum and occupied hold to decide that again.
 * Confirm and cancel are offered both as settable Buttons and as UniRx IObservable<Unit> streams,
 * alongside the hold and jettison RectTransforms.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Jettison
{
    public interface IJettisonPresenter : IPresenter
    {
        int OccupiedHold { get; set; }

        RectTransform ButtonContainer { get; }

        IObservable<Unit> ConfirmJettison { get; }

        Button Confirm { get; set; }

        Button Cancel { get; set; }

        IObservable<Unit> CancelJettison { get; }

        void Initialise(int hold, bool allowCancel);

        RectTransform Hold { get; }

        RectTransform Jettison { get; }
        void UpdateCanCancel(int maxHold, int occupiedHold);
    }
}
