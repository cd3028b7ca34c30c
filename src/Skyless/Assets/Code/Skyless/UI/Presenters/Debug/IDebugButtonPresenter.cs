/*
 * Contract for a debug button view that exposes its clicks as a UniRx stream of Unit.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public interface IDebugButtonPresenter : IPresenter
    {
        IObservable<Unit> WhenClickButton { get; }
    }
}
