/*
 * Declares a locomotive view that returns the RectTransform for a given Category and SlotType. It
 * also holds a settable blueprint Sprite.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Interfaces.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface ILocoPresenter : IPresenter
    {
        RectTransform GetSlotRect(Category cat, SlotType type);

        Sprite Blueprint { get; set; }
    }
}
