/*
 * Marker contract that adds no members to IPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public interface IDebugDateAdjuster : IPresenter
    {
    }
}
