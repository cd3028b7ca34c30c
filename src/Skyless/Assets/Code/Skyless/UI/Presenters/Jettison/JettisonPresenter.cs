/*
 * Holds the jettison screen's containers and its confirm and cancel buttons. Controllers reach
 * them through explicit IJettisonPresenter members and observe clicks as UniRx streams. Initialise
 * must run before OccupiedHold is set, because the fill bar and the "Hold: x/y" text divide by and
 * print the capacity it stores.
 */
#region

using System;
using System.Collections.Generic;
using Candlelight.UI;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Jettison
{
    public class JettisonPresenter : Presenter, IJettisonPresenter
    {
        RectTransform IJettisonPresenter.Hold
        {
            get { return Hold; }
        }

        RectTransform IJettisonPresenter.Jettison
        {
            get { return Jettison; }
        }

        RectTransform IJettisonPresenter.ButtonContainer
        {
            get { return ButtonContainer; }
        }

        /// <summary>
        /// The setters replace the button references themselves, so the click observables read
        /// afterwards come from the new buttons.
        /// </summary>
        Button IJettisonPresenter.Confirm
        {
            get { return ConfirmJettisonButton; }
            set { ConfirmJettisonButton = value; }
        }

        Button IJettisonPresenter.Cancel
        {
            get { return CancelJettisonButton; }
            set { CancelJettisonButton = value; }
        }

        public Dictionary<Quality, int> JettisonItems { get; private set; }

        /// <summary>
        /// Each read wraps the current button's clicks in a fresh observable that emits one Unit
        /// per click.
        /// </summary>
        public IObservable<Unit> ConfirmJettison
        {
            get { return ConfirmJettisonButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> CancelJettison
        {
            get { return CancelJettisonButton.OnClickAsObservable(); }
        }

        public RectTransform ButtonContainer;

        public RectTransform Hold;

        public RectTransform Jettison;

        public Slider HoldPercent;

        public HyperText HoldText;

        public Button ConfirmJettisonButton;

        public Button CancelJettisonButton;

        private int _hold;

        private int _occupiedHold;

        public int OccupiedHold
        {
            get { return _occupiedHold; }
            set
            {
                _occupiedHold = value;
                UpdateHoldPercentageBar(_occupiedHold);
            }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Jettison/JettisonUI"; }
        }

        /// <summary>
        /// allowCancel only sets the starting state; UpdateCanCancel can later override it.
        /// </summary>
        public void Initialise(int hold, bool allowCancel)
        {
            _hold = hold;
            CancelJettisonButton.interactable = allowCancel;
        }

        public void UpdateCanCancel(int maxHold, int occupiedHold)
        {
            // Cancel is enabled only while the load fits, e.g. 12 occupied of 10 disables it and
            // 10 of 10 enables it.
            CancelJettisonButton.interactable = occupiedHold <= maxHold;
        }

        public void UpdateHoldPercentageBar(int occupiedHold)
        {
            // Zero occupancy sets the bar to 0 directly; otherwise the bar shows the ratio, e.g. 3
            // of 12 gives 0.25.
            if (occupiedHold != 0)
            {
                HoldPercent.value = ((float) occupiedHold/_hold);
            }
            else
            {
                HoldPercent.value = 0f;
            }

            HoldText.text = "Hold: " + occupiedHold + "/" + _hold;
        }

        /// <summary>
        /// Dispose destroys the whole jettison GameObject.
        /// </summary>
        public override void Dispose()
        {
            GameObject.Destroy(gameObject);
        }
    }
}
