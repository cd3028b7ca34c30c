/*
 * Declares an officers view whose only member is the container RectTransform for its child items.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
    public interface IOfficersPresenter : IPresenter
    {
        RectTransform Container { get; }
    }
}
