using System;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// The game clock: one tick a second of game time, counted from when the clock was made.
    /// </summary>
    public class GameTime : ITime
    {
        private readonly IObservable<long> _ticks = Observable.Interval(TimeSpan.FromSeconds(1)).Share();

        public IObservable<long> WhenTicks
        {
            get { return _ticks; }
        }
    }
}
