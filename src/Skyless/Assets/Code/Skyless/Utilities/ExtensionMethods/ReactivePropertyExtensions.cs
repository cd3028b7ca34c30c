using System;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods
{
    /// <summary>
    /// Runs actions when a flag turns on or off. The returned subscription stops them.
    /// </summary>
    public static class ReactivePropertyExtensions
    {
        /// <summary>
        /// onTrue runs whenever the flag becomes true, onFalse whenever it becomes false (the
        /// current value counts).
        /// </summary>
        public static IDisposable BindTriggers(this IReadOnlyReactiveProperty<bool> flag, Action onTrue, Action onFalse)
        {
            return flag.Subscribe(x =>
            {
                if (x)
                    onTrue();
                else
                    onFalse();
            });
        }

        /// <summary>
        /// The action runs whenever the flag takes the given value (true unless said otherwise).
        /// </summary>
        public static IDisposable BindSingleTrigger(this IReadOnlyReactiveProperty<bool> flag, Action action, bool triggerValue = true)
        {
            return flag.Where(x => x == triggerValue).Subscribe(x => action());
        }
    }
}
