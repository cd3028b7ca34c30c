/*
 * Fills a shipyard panel with a shop's name, description and currency, and while a gamepad is
 * active keeps the selected ship entry in view by scrolling. StorePanel must run first: it
 * captures the entries and the scroll rect and records whether a gamepad is active. Until it sets
 * _shouldAutoScroll, Update does nothing. After that, each frame Update finds the selected active
 * entry and eases the scroll position toward it.
 */
using Candlelight.UI;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public class ShipyardPresenter : PanelPresenter, IShipyardPresenter
    {
        public HyperText Title;
        public HyperText Description;
        public HyperText CurrencyText;

        private RectTransform _panelRect;
        private ScrollRect _scrollRect;
        /// <summary>
        /// Stored by the first StorePanel overload, but not read by any code here.
        /// </summary>
        private float _shipAvailabilityHeight;

        [Inject] private IGameState _gameState;
        private List<IShipAvailabilityPresenter> _itemButtons;

        private bool _shouldAutoScroll;
        /// <summary>
        /// Time constant for easing the scroll. Update uses unscaledDeltaTime / LERP_TIME as the
        /// lerp factor, so at 60 fps (about 0.0167 s) the scroll moves about 28% of the remaining
        /// distance each frame. A frame of 0.06 s or longer makes the factor reach 1, and
        /// Mathf.Lerp then snaps to the target.
        /// </summary>
        private const float LERP_TIME = 0.06f;

        /// <summary>
        /// Index of the selected entry among the active ones only, so hidden entries do not shift
        /// the scroll target.
        /// </summary>
        private int _currBtnIndex;
        private float _verticalPosition;

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Shipyard/Shipyard";
            }
        }

        public void Initialize(Shop shop, int currency)
        {
            this.Title.text = shop.Name;
            this.Description.text = shop.Description + "\n\n";
            CurrencyText.text = "<b>金镑:</b> <quad class=\"currency\">" + currency + "\n";
        }

        public void UpdateCurrency(int currency)
        {
            CurrencyText.text = "<b>金镑:</b> <quad class=\"currency\">" + currency + "\n";
        }

        public override void Dispose()
        {
            Destroy(this.gameObject);
        }

        public override bool HasSecondary
        {
            get
            {
                return true;
            }
        }

        public void StorePanel(RectTransform panelRect, ChromelessScrollRect scrollRect, float availabilityHeight)
        {
            _panelRect = panelRect;
            _scrollRect = scrollRect;
            _shipAvailabilityHeight = availabilityHeight;
        }

        /// <summary>
        /// Entries that report equality with null are dropped before the list is kept. This
        /// overload replaces any scroll rect stored by the other overload.
        /// </summary>
        public void StorePanel(List<IShipAvailabilityPresenter> items, ChromelessScrollRect scrollRect)
        {
            _scrollRect = scrollRect;
            _itemButtons = (items.Where(x => !x.Equals(null)).ToList());
            // Seeds the target from the last known index. With 5 active entries and index 1, the
            // target is 1 - 1/4 = 0.75, where 1 is the top of the list.
            _verticalPosition = 1 - (float)_currBtnIndex / (_itemButtons.Count(x => x.Trans.gameObject.activeSelf) - 1);
            // Records the gamepad state once, so a later change of input device has no effect
            // until StorePanel is called again.
            _shouldAutoScroll = _gameState.GamepadActive.Value;
        }

        void Update()
        {
            if (!_shouldAutoScroll)
                return;

            // Only active entries are counted, so the normalized position spreads evenly over the
            // visible rows.
            var toCheck = _itemButtons.Where(x => x.Trans.gameObject.activeSelf).ToList();
            var currentIShipAvailabilityPresenter = toCheck.FirstOrDefault(x => x.CurrentlySelected);
            if (currentIShipAvailabilityPresenter != null)
            {
                var currentElement = toCheck.IndexOf(currentIShipAvailabilityPresenter);
                _currBtnIndex = Mathf.Clamp(currentElement, 0, (toCheck.Count - 1));
                // With a single visible entry the target is pinned to the top (1) instead of
                // dividing by zero.
                _verticalPosition = toCheck.Count > 1 ? 1 - (float)_currBtnIndex / (toCheck.Count - 1) : 1f;

                _scrollRect.verticalNormalizedPosition = Mathf.Lerp(_scrollRect.verticalNormalizedPosition, _verticalPosition, (Time.unscaledDeltaTime / LERP_TIME));
            }
        }
    }
}
