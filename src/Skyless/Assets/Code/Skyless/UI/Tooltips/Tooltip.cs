/*
 * Drives one shared tooltip presenter and attaches long-hover behaviour to arbitrary GameObjects.
 * The constructor creates the presenter under the UI director's Tooltip root. Init must be called
 * afterwards to show the tooltip object and hook the title-screen and pause-menu game-state
 * triggers. Each Bind overload gives the target an ObservableLongHoverTrigger, shows the given
 * content on long-hover enter and hides it on exit. Every subscription is kept in _disposables.
 */
namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
    using System;
    using System.Collections.Generic;
    using Skyless.UI.Interfaces;
    using Presenters.Generic;
    using UniRx;
    using UnityEngine;
    using Zenject;
    using Unity.Extensions.RX;
    using Game.Services;
    using Utilities.ExtensionMethods;
    using Chart;

    public class Tooltip : ITooltip
    {
        private readonly IUIDirector _uiDirector;
        private readonly TooltipFactory _tooltipFactory;
        private readonly ChartLandmarkFactory _chartLandmarkFactory;
        private readonly IGameState _gameState;
        private ITooltipPresenter _tooltip;
        /// <summary>
        /// Collects every hover subscription made by the Bind overloads. The list grows by two or
        /// three entries per Bind call.
        /// </summary>
        private IList<IDisposable> _disposables;

        public Tooltip(IUIDirector uiDirector, TooltipFactory tooltipFactory, IGameState gameState)
        {
            _disposables = new List<IDisposable>();
            _uiDirector = uiDirector;
            _tooltipFactory = tooltipFactory;
            _gameState = gameState;
            _tooltip = _tooltipFactory.Create(_uiDirector.Tooltip);
        }

        public void Init()
        {
            _tooltip.ShowTooltipUIObject();
            _gameState.ReturningToTitleScreen.BindSingleTrigger(() => { HideTooltipObject(); }, true);
            _gameState.InPauseMenu.BindSingleTrigger(() => { InPauseMenu(); }, true);
        }

        /// <summary>
        /// While the death screen is up, the tooltip object is left visible even when returning to
        /// the title screen.
        /// </summary>
        private void HideTooltipObject()
        {
            if (!_gameState.InDeathScreen)
            {
                _tooltip.HideTooltipUIObject();
            }
        }

        private void InPauseMenu()
        {
            _tooltip.PauseMenuOpened();
        }

        private void Show(Sprite image, string title, string body)
        {
            _tooltip.Show(image, title, body);
        }

        private void Show(string title, string body)
        {
            _tooltip.Show(title, body);
        }

        private void Show(string title, Func<string> getContent)
        {
            _tooltip.Show(title, getContent);
        }

        private void Hide()
        {
            _tooltip.Hide();
        }

        /// <summary>
        /// This overload and the Func&lt;string&gt; overload always add a new trigger component.
        /// Binding the same object twice gives it two triggers, each with its own show and hide
        /// subscriptions.
        /// </summary>
        public void Bind(GameObject gameObject, Sprite image, string title, string body)
        {
            ObservableLongHoverTrigger o = gameObject.AddComponent<ObservableLongHoverTrigger>();
            // The image, title and body are captured when Bind runs, so later changes by the
            // caller are not seen.
            _disposables.Add(o.OnLongHoverEnterAsObservable().Subscribe(x => Show(image, title, body)));
            _disposables.Add(o.OnLongHoverExitAsObservable().Subscribe(x => Hide()));
        }

        public void Bind(GameObject gameObject, string title, Func<string> getContent)
        {
            ObservableLongHoverTrigger o = gameObject.AddComponent<ObservableLongHoverTrigger>();
            // Passing the delegate lets the presenter obtain the content when shown rather than at
            // bind time.
            _disposables.Add(o.OnLongHoverEnterAsObservable().Subscribe(x => Show(title, getContent)));
            _disposables.Add(o.OnLongHoverExitAsObservable().Subscribe(x => Hide()));
        }

        public void Bind(GameObject gameObject, string title, string body)
        {
            // An existing trigger is reused. Several bindings on one object then share a single
            // hover interval and fire together.
            ObservableLongHoverTrigger o = gameObject.GetComponent<ObservableLongHoverTrigger>();
            ObservableLongHoverTrigger h;
            if (o != null)
            {
                h = o;
            }
            else
            {
                h = gameObject.AddComponent<ObservableLongHoverTrigger>();
            }

            _disposables.Add(h.OnLongHoverEnterAsObservable().Subscribe(x => Show(title, body)));
            _disposables.Add(h.OnLongHoverExitAsObservable().Subscribe(x => Hide()));
            // Hides the tooltip if the hovered object is destroyed, since an exit event may never
            // arrive.
            _disposables.Add(h.OnDestroyAsObservable().Subscribe(x => Hide()));
        }

        /// <summary>
        /// Behaves like Bind(gameObject, title, body) but returns the trigger, so the caller can
        /// reach its settings or events.
        /// </summary>
        public ObservableLongHoverTrigger BindReturnObservable(GameObject gameObject, string title, string body)
        {
            ObservableLongHoverTrigger o = gameObject.GetComponent<ObservableLongHoverTrigger>();
            ObservableLongHoverTrigger h;
            if (o != null)
            {
                h = o;
            }
            else
            {
                h = gameObject.AddComponent<ObservableLongHoverTrigger>();
            }

            _disposables.Add(h.OnLongHoverEnterAsObservable().Subscribe(x => Show(title, body)));
            _disposables.Add(h.OnLongHoverExitAsObservable().Subscribe(x => Hide()));
            _disposables.Add(h.OnDestroyAsObservable().Subscribe(x => Hide()));
            return h;
        }

        public void Bind(GameObject gameObject, string title, string body, float extendedDelay)
        {
            ObservableLongHoverTrigger o = gameObject.GetComponent<ObservableLongHoverTrigger>();
            ObservableLongHoverTrigger h;
            if (o != null)
            {
                // Overwriting IntervalSecond on a reused trigger also changes the delay for every
                // earlier binding on that object.
                o.IntervalSecond = extendedDelay;
                h = o;
            }
            else
            {
                ObservableLongHoverTrigger newTrigger = gameObject.AddComponent<ObservableLongHoverTrigger>();
                newTrigger.IntervalSecond = extendedDelay;
                h = newTrigger;
            }

            _disposables.Add(h.OnLongHoverEnterAsObservable().Subscribe(x => Show(title, body)));
            _disposables.Add(h.OnLongHoverExitAsObservable().Subscribe(x => Hide()));
            _disposables.Add(h.OnDestroyAsObservable().Subscribe(x => Hide()));
        }

        /// <summary>
        /// Delegates with an empty body, so it reuses an existing trigger and hides on destroy.
        /// </summary>
        public void Bind(GameObject gameObject, string title)
        {
            Bind(gameObject, title, string.Empty);
        }
    }
}
