/*
 * Declares a slot view whose only member is the RectTransform that holds quality items.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface ISlotPresenter : IPresenter
    {
        RectTransform QualityContainer { get; }
    }
}
