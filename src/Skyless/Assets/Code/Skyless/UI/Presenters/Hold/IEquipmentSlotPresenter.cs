/*
 * Contract for an equipment slot. Init takes a Slot and whether it is viewed in the shipyard, and
 * the slot's button can be wired, made interactable or highlighted.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IEquipmentSlotPresenter : IPresenter
    {
        IEquipmentPresenter SlottedEquipment { get; }
        Slot Slot { get; }
        Button Button { get; set; }
        RectTransform QualityContainer { get; }
        void Init(Slot slot, bool viewingInShipyard);
        void SetOnClick(Action onClick);
        void Interactable(bool interactive);
        void Highlight();
    }
}
