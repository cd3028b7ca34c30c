/*
 * Bank panel presenter with name, description and occupied-hold display. It exposes bank and hold
 * containers, close and jettison buttons, and gamepad nav buttons.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bank
{
    public interface IBankPresenter : IPanelPresenter
    {
        void Initialise(string name, string description);
        /// <summary>
        /// Takes current and maximum occupied hold as two ints.
        /// </summary>
        void SetOccupiedHold(int current, int max);

        RectTransform GetBankContainer();
        RectTransform GetHoldContainer();
        Button CloseButton { get; }
        Button JettisonButton { get; }
        GameObject GamepadNavButtons { get; set; }
        
    }
}
