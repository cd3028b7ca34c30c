/*
 * Contract for one piece of equipment in the hold. Init takes the equipment, its quality and
 * whether it is ineligible, and SetButton wires its click.
 */
using Priderel.Presentation.PresentationData;
using System;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IEquipmentPresenter : IPresenter
    {
        IEquipment Equipment { get; }
        Button Button { get; set; }
        void SetButton(Action onClick, String tooltipSuffix = "");
        void Init(IEquipment equipment, PossessionPresentation quality, bool ineligibleEquipment);
    }
}
