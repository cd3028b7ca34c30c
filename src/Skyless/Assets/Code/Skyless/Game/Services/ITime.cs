/*
 * Exposes ticks as a UniRx IObservable<long> that callers subscribe to.
 */
using System;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ITime
    {
        IObservable<long> WhenTicks { get; }
    }
}
