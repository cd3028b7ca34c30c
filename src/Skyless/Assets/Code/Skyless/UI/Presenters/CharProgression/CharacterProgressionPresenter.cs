/*
 * Runs the character progression panel. It shows the four base stat counts with tooltips taken
 * from the quality provider, pads the available-facet grid with dummy cells, and pages that grid
 * between its left end and its right end. Init must come before StorePresenters, and Update does
 * nothing until StorePresenters has run with at least one presenter. Each frame, Update eases the
 * scroll rect toward the end chosen by _activeIndex and shows the arrow that leads to the other
 * end. When a gamepad is active and the facets overflow, it also flips to the other end once the
 * selected facet leaves the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class CharacterProgressionPresenter : Presenter, ICharacterProgressionPresenter
    {
        [Inject] private IGameState _gameState;

        public RectTransform ChosenFacetContent;
        public RectTransform AvailableFacetContent;
        public RectTransform FooterButton;

        public Button RightArrowBtn;
        public Button LeftArrowBtn;

        public GameObject DummyObj;

        public global::Skyless.Assets.Code.Skyless.UI.Utility_Scripts.ScrollbarIncrementer RightScrollArrow;
        public global::Skyless.Assets.Code.Skyless.UI.Utility_Scripts.ScrollbarIncrementer LeftScrollArrow;

        public GameObject IronObj;
        public GameObject MirrorsObj;
        public GameObject VeilsObj;
        public GameObject HeartsObj;

        public Candlelight.UI.HyperText Iron;
        public Candlelight.UI.HyperText Mirrors;
        public Candlelight.UI.HyperText Veils;
        public Candlelight.UI.HyperText Hearts;

        public ChromelessScrollRect ScrollRect;
        public RectTransform Viewport;

        public GridLayoutGroup GridLayout;

        /// <summary>
        /// Empty list when no facets were stored; otherwise the caller's own list object, assigned
        /// directly.
        /// </summary>
        private List<IAvailableFacetPresenter> _presenters;

        private const float LERP_TIME = 0.5f;

        private int _currBtnIndex;

        float _horizontalPosition;

        private bool _presentersStored;

        /// <summary>
        /// Set to _canFit; SlideRight copies it into _activeIndex, so any non-zero _activeIndex
        /// means the panel is showing its right end.
        /// </summary>
        private int _rightIndex;

        private int _activeIndex;

        /// <summary>
        /// Number of cells treated as fitting in the viewport across both grid rows, computed in
        /// StorePresenters.
        /// </summary>
        private int _canFit;

        private bool _controllerCanScroll;

        /// <summary>
        /// The selected presenter that last triggered an automatic flip, so an off-screen selection
        /// flips the page only once until it comes back on screen.
        /// </summary>
        private IAvailableFacetPresenter _flippedFor;

        UnityEngine.UI.Button ICharacterProgressionPresenter.RightArrow
        {
            get { return RightArrowBtn; }
            set
            {
                RightArrowBtn = value;
            }
        }

        UnityEngine.UI.Button ICharacterProgressionPresenter.LeftArrow
        {
            get { return LeftArrowBtn; }
            set
            {
                LeftArrowBtn = value;
            }
        }

        UnityEngine.GameObject ICharacterProgressionPresenter.DummyObject
        {
            get
            {
                return DummyObj;
            }
        }

        UnityEngine.RectTransform ICharacterProgressionPresenter.ChosenFacetsContent
        {
            get
            {
                return ChosenFacetContent;
            }
        }

        UnityEngine.RectTransform ICharacterProgressionPresenter.AvailableFacetContent
        {
            get
            {
                return AvailableFacetContent;
            }
        }

        UnityEngine.RectTransform ICharacterProgressionPresenter.FooterButton
        {
            get
            {
                return FooterButton;
            }
        }

        /// <summary>
        /// Calling this again clears _presentersStored and _controllerCanScroll, so StorePresenters
        /// must follow it; the arrow click listeners are added, not replaced, on each call.
        /// </summary>
        public void Init(IWellKnownQualityProvider wellKnownQualityProvider, int irons, int mirrors, int veils, int hearts)
        {
            _presentersStored = false;
            _controllerCanScroll = false;
            
            var iron = wellKnownQualityProvider.Iron();
            var mirror = wellKnownQualityProvider.Mirrors();
            var veil = wellKnownQualityProvider.Veils();
            var heart = wellKnownQualityProvider.Hearts();

            Tooltip.Bind(IronObj, iron.Name, iron.Description);
            Tooltip.Bind(MirrorsObj, mirror.Name, mirror.Description);
            Tooltip.Bind(VeilsObj, veil.Name, veil.Description);
            Tooltip.Bind(HeartsObj, heart.Name, heart.Description);

            UpdateBaseStats(irons, mirrors, veils, hearts);

            RightArrowBtn.onClick.AddListener(SlideRight);
            LeftArrowBtn.onClick.AddListener(SlideLeft);
        }

        public void StorePresenters(List<IAvailableFacetPresenter> presenters)
        {
            _presenters = new List<IAvailableFacetPresenter>();

            // The viewport is taken as the screen width less 200 pixels, and the count is doubled
            // for two rows: a 1920-pixel screen with 160-pixel cells and 20-pixel spacing fits
            // floor(1720 / 180) = 9 per row, so _canFit is 18.
            float viewportWidth = Screen.width - 200;

            float fullCellSizeWithSpacing = GridLayout.cellSize.x + GridLayout.spacing.x;

            _canFit = (int)(Mathf.Floor(viewportWidth / fullCellSizeWithSpacing) * 2);

            // With no facets, both arrows are hidden and the grid gets _canFit dummy cells;
            // _presentersStored stays false, so Update and both slide methods return at once.
            if (presenters.Count == 0)
            {
                RightArrowBtn.gameObject.SetActive(false);
                LeftArrowBtn.gameObject.SetActive(false);

                if (_canFit > 0)
                {
                    for (int i = 0; i < _canFit; i++)
                    {
                        var newObj = Instantiate(DummyObj, AvailableFacetContent);
                        newObj.SetActive(true);
                    }
                }

                return;
            }

            _presenters = presenters;

            UnityEngine.Debug.Log("viewport width: " + viewportWidth + " Cellsize: " + GridLayout.cellSize.x + " Spacing: " + GridLayout.spacing.x);

            UnityEngine.Debug.Log("Number can fit: " + _canFit);

            _rightIndex = _canFit;

            // Dummy cells fill only the gap up to _canFit, clamped at zero: with _canFit 18 and 5
            // facets, 13 dummies are added; with 20 facets none are added and gamepad scrolling is
            // enabled below.
            int spacesLeft = _canFit - _presenters.Count;

            if (spacesLeft < 0)
            {
                spacesLeft = 0;
            }

            UnityEngine.Debug.Log("spacesLeft: " + spacesLeft + " can fit: " + _canFit + " presenters: " + _presenters.Count);

            if (_canFit < _presenters.Count)
            {
                _controllerCanScroll = true;
            }

            if (spacesLeft > 0)
            {
                for (int i = 0; i < spacesLeft; i++)
                {
                    var newObj = Instantiate(DummyObj, AvailableFacetContent);
                    newObj.SetActive(true);
                }
            }

            _presentersStored = true;
        }

        /// <summary>
        /// Moves one frame's step toward the right end and sets _activeIndex, after which Update
        /// keeps easing toward 1; if _canFit is 0, _activeIndex stays 0 and Update eases back to
        /// the left.
        /// </summary>
        private void SlideRight()
        {
            if (!_presentersStored)
            {
                return;
            }

            int index = _rightIndex;

            _currBtnIndex = Mathf.Clamp(index, 0, _presenters.Count - 1);

            _horizontalPosition = 1f;

            // With LERP_TIME 0.5 and a 60 fps frame, t is about 0.033, so each call covers roughly
            // 3 percent of the remaining distance, which gives an eased approach rather than a
            // linear one.
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
            _activeIndex = _rightIndex;
        }

        /// <summary>
        /// Mirror of SlideRight that returns the page to the left end by zeroing _activeIndex.
        /// </summary>
        private void SlideLeft()
        {

            if (!_presentersStored)
            {
                return;
            }

            int index = 0;
            _currBtnIndex = Mathf.Clamp(index, 0, _presenters.Count - 1);

            _horizontalPosition = 0f;

            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
            _activeIndex = 0;
        }

        public void UpdateBaseStats(int irons, int mirrors, int veils, int hearts)
        {
            Iron.text = irons.ToString();
            Mirrors.text = mirrors.ToString();
            Veils.text = veils.ToString();
            Hearts.text = hearts.ToString();
        }

        private void Update()
        {
            if (!_presentersStored)
            {
                return;
            }

            // OnScreenCheck runs on every presenter before OnScreen is read, because the on-screen
            // flags are refreshed only by that call.
            if (_gameState.GamepadActive.Value && _controllerCanScroll)
            {
                _presenters.ForEach(x => x.OnScreenCheck());
                // Takes the first presenter whose own Update saw it selected; null when focus is
                // elsewhere, which leaves _flippedFor unchanged.
                var selected = _presenters.FirstOrDefault(x => x.CurrentlySelected);
                if (selected != null)
                {
                    if (!selected.OnScreen)
                    {
                        // Flips once for each selection that is newly off screen; without this
                        // check the page would toggle every frame while the selected facet is
                        // still easing into view.
                        if (selected != _flippedFor)
                        {
                            _flippedFor = selected;
                            if (_activeIndex == 0)
                            {
                                SlideRight();
                            }
                            else
                            {
                                SlideLeft();
                            }
                        }
                    }
                    else
                    {
                        _flippedFor = null;
                    }
                }
            }

            // The left arrow shows on the right page, and the right arrow shows only on the left
            // page and only when at least _canFit non-null facets exist.
            LeftArrowBtn.gameObject.SetActive(_activeIndex > 0);
            RightArrowBtn.gameObject.SetActive(_activeIndex == 0 && _presenters.Count(x => x != null) >= _canFit);

            // The target is recomputed from _activeIndex every frame, so the scroll keeps easing
            // toward the current end and any other scroll movement is pulled back toward it.
            _horizontalPosition = _activeIndex > 0 ? 1f : 0;

            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
        }

        /// <summary>
        /// Unity carries out Destroy at the end of the current frame, so the objects still exist
        /// until then.
        /// </summary>
        public void DestroyFacetObjects(List<GameObject> children)
        {
            children.ForEach(child => Destroy(child));
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/CharacterProgressionPanel";

    }
}
