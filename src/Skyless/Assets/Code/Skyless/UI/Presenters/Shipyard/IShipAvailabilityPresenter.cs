/*
 * Declares one ship entry in the shipyard, set up by a single Initialize call and offering its
 * trade Button and selection state.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public interface IShipAvailabilityPresenter : IPresenter
    {
        /// <summary>
        /// Armour, quarters, hold and cost each come with a diff string, but handling does not.
        /// onTrade receives the concrete ShipAvailabilityPresenter rather than this interface, and
        /// LoadShipPrefab likewise returns the concrete LocoPresenter.
        /// </summary>
        void Initialize(Quality ship, int armour, string armourDiff, int quarters, string quartersDiff, int hold, string holdDiff, int handling, int cost, string costDiff, bool interactable, Action<Quality, ShipAvailabilityPresenter, int, Availability> onTrade, int currentTrainValue, Availability availability);

        LocoPresenter LoadShipPrefab();

        Button TradeButton { get; set; }

        bool CurrentlySelected { get; }
    }
}
