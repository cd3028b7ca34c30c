/*
 * Declares a journal view whose only member is the container RectTransform for its child items.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
    public interface IJournalPresenter : IPresenter
    {
        RectTransform Container { get; }
    }
}
