// Stand-in for UniRx: observables over UnityEvents and UI components (listeners added on subscribe, removed on dispose).
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return Rx.Create<Unit>(o =>
            {
                UnityAction call = () => o.OnNext(Unit.Default);
                unityEvent.AddListener(call);
                return Disposable.Create(() => unityEvent.RemoveListener(call));
            });
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) { return button.onClick.AsObservable(); }
    }
}
