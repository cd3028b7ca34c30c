/*
 * Builds and tears down the character profile panel. Show pauses the game, gets a panel slot from
 * Director and creates a scroll panel. It fills the panel with the character's name, avatar and
 * four well-known qualities, then adds one collapsible category per major-lateral quality group
 * and one for minor-lateral qualities. Hide reverses this: it frees the slot, destroys the panel,
 * unpauses only when no panels remain and returns selection to the opener. Toggle, the close
 * button and the back action all route into Show and Hide. Group expansion state outlives each
 * build, and gamepad navigation is wired explicitly across icons, headers and status rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Interfaces.Enums;
using UniRx;
using Skyless.Assets.Code.Priderel.Presentation.Constants;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Presenters.Profile;
using Priderel.Core.Provider;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class ProfileController : Controller, IProfileController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IProfilePresenter> _profilePresenterFactory;
        private readonly IPresenterFactory<IStatusQualityCategoryPresenter> _statusCategoryFactory;
        private readonly IPresenterFactory<IQualityPreviewPresenter> _qualityPreviewFactory;
        private readonly IPresenterFactory<IStatusWithWords> _statusWithWordsFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterRepository _characterRepository;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IUIRedrawService _redrawService;

        private bool _currentlyOpen;
        private IScrollPanelPresenter _scrollPanelPresenter;
        /// <summary>
        /// Expanded state per group name, kept across Show and Hide so a rebuild restores it; a
        /// name seen for the first time starts collapsed.
        /// </summary>
        private Dictionary<string, bool> _toggledGroups;
        private IProfilePresenter _profilePres;
        /// <summary>
        /// Replaced on every Show; holds the category presenters created for the current panel.
        /// </summary>
        private List<IStatusQualityCategoryPresenter> _qualityCatPres = new List<IStatusQualityCategoryPresenter>();

        /// <summary>
        /// Label and _toggledGroups key for the single category that gathers all minor-lateral
        /// qualities.
        /// </summary>
        private static string GeneralCategory = "异闻";

        /// <summary>
        /// Selection captured by Toggle before opening; Hide restores it and then clears it.
        /// </summary>
        private GameObject _indexBtn;

        /// <summary>
        /// Panel slot and anchor from Director, fetched lazily in SetUpScrollPanel and cleared by
        /// Hide, so every reopen asks Director again.
        /// </summary>
        private KeyValuePair<PanelOrder, RectTransform>? _recommendedPosition;

        public ProfileController(IGameState gameState,
            ICharacterService characterService,
            IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory,
            IPresenterFactory<IProfilePresenter> profilePresenterFactory,
            IPresenterFactory<IStatusQualityCategoryPresenter> statusCategoryFactory,
            IPresenterFactory<IQualityPreviewPresenter> qualityPreviewFactory,
            IPresenterFactory<IStatusWithWords> statusWithWordsFactory,
            IWellKnownQualityProvider wellKnownQualityProvider,
            ICharacterRepository characterRepository,
            IRuntimeInputHandler runtimeInputHandler,
            IGamepadNavService gamepadNavService,
            IUIRedrawService redrawService)
        {
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _profilePresenterFactory = profilePresenterFactory;
            _statusCategoryFactory = statusCategoryFactory;
            _qualityPreviewFactory = qualityPreviewFactory;
            _statusWithWordsFactory = statusWithWordsFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterRepository = characterRepository;
            _redrawService = redrawService;
            _toggledGroups = new Dictionary<string, bool>();
            this._runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;

            // Hands this controller to the redraw service, which keeps a reference to it.
            _redrawService.AssignProfileController(this);
        }

        public void Toggle()
        {
            // Runs first so that a panel still marked open whose presenter has gone away gets
            // closed, leaving the branch below to open a fresh one.
            PresenterNullCheck();

            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                // Must run before Show, which moves selection into the profile via
                // SetFirstSelected; otherwise the remembered object would be inside the panel.
                StoreIndexButton(EventSystem.current.currentSelectedGameObject);
                Show();
            }
        }

        private void StoreIndexButton(GameObject indexBtn)
        {
            _indexBtn = indexBtn;
        }

        public void RedrawProfileIfOpen()
        {
            PresenterNullCheck();

            // Rebuilding through Hide then Show picks up changed qualities, but Hide also restores
            // selection to the opener and forgets it, so closing after a redraw no longer returns
            // focus there.
            if (_currentlyOpen)
            {
                Hide();
                Show();
            }
        }

        private void PresenterNullCheck()
        {
            // Catches a presenter whose reference is still set but which reports Equals(null), as
            // a destroyed Unity object does; it acts only while the panel is marked open.
            if (_scrollPanelPresenter != null && _scrollPanelPresenter.Equals(null) && _currentlyOpen)
            {
                Hide();
            }
        }

        public void Show()
        {
            // Pauses unconditionally; Hide unpauses only when Director has no panels left, so
            // other open panels keep the game paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);

            _currentlyOpen = true;
            // Must come before the presenters below, which are parented under the scroll panel's
            // content.
            SetUpScrollPanel();

            _profilePres = _profilePresenterFactory.Create(_scrollPanelPresenter.GetContent());
            _profilePres.Init(_characterService.CurrentCharacter.Name,
                _characterRepository.ReturnAvatarImage(_characterService.CurrentCharacter.LineageFolderName),
                _characterService.GetQuality(_wellKnownQualityProvider.Iron()),
                _characterService.GetQuality(_wellKnownQualityProvider.Hearts()),
                _characterService.GetQuality(_wellKnownQualityProvider.Mirrors()),
                _characterService.GetQuality(_wellKnownQualityProvider.Veils()));

            // Needs _profilePres, so it runs after Init.
            SetupHighwayNavigation();

            Selectable firstCatButton = null;

            // Groups by lowercased group name and orders by that key, so qualities tagged "Foo"
            // and "foo" share one category labelled with the first item's spelling.
            var majorLateralStatuses = _characterService.GetPossessionsForCategories(Category.MajorLateral)
                .GroupBy(x => x.QualityGroup.ToLower()).OrderBy(y => y.Key);

            IStatusQualityCategoryPresenter lastCatPres = null;
            IStatusWithWords lastDispPres = null;
            _qualityCatPres = new List<IStatusQualityCategoryPresenter>();
            foreach (var group in majorLateralStatuses)
            {
                // The lowercased key is compared with the default tag, which is shown as "Misc";
                // the chosen display name is also the _toggledGroups key.
                var groupName = group.Key == PresentationConstants.DEFAULT_QUALITY_GROUP_TAG
                    ? "Misc"
                    : group.First().QualityGroup;
                if (!_toggledGroups.ContainsKey(groupName))
                {
                    _toggledGroups.Add(groupName, false);
                }

                var cat = _statusCategoryFactory.Create(_profilePres.CategoriesContainer);
                cat.Init(groupName, _toggledGroups[groupName]);
                // Navigation is a struct, so each change is made on a copy and written back
                // through the property.
                var catNavigation = cat.HeaderButton.navigation;
                catNavigation.mode = Navigation.Mode.Explicit;
                cat.HeaderButton.navigation = catNavigation;

                // The first header becomes the entry point linked to the stat icons; each later
                // header is chained under the previous one so up and down move from header to
                // header.
                if (lastCatPres == null)
                {
                    firstCatButton = cat.HeaderButton;
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(lastCatPres.HeaderButton, cat.HeaderButton);
                }

                var firstStatusWords = true;
                // Reset per group so status rows are chained only within their own category.
                lastDispPres = null;
                foreach (var quality in group)
                {
                    var qualityDisp = _qualityPreviewFactory.Create(cat.PreviewGrid);
                    qualityDisp.Init(quality);

                    var navigationButton = qualityDisp.Button.navigation;
                    // Preview icons are removed from navigation, so the gamepad moves only through
                    // headers and expanded rows.
                    navigationButton.mode = Navigation.Mode.None;
                    qualityDisp.Button.navigation = navigationButton;

                    var dispPres = _statusWithWordsFactory.Create(cat.ExpandedGrid);
                    dispPres.Setup(quality, false);

                    // Only the first row wires the header click, capturing its button so that
                    // expanding selects it; its up and right links lead back to the header.
                    // GroupBy yields no empty groups, so every header gets this.
                    if (firstStatusWords)
                    {
                        cat.OnClickHeader.Subscribe(x => ToggleGroup(cat, dispPres.Button.gameObject));

                        var statusWordsNavButton = dispPres.Button.navigation;
                        statusWordsNavButton.mode = Navigation.Mode.Explicit;
                        statusWordsNavButton.selectOnUp = cat.HeaderButton;
                        statusWordsNavButton.selectOnRight = cat.HeaderButton;
                        dispPres.Button.navigation = statusWordsNavButton;
                        firstStatusWords = false;
                        cat.StoreCatAndQualityButton(cat.HeaderButton, dispPres.Button);
                    }

                    if (lastDispPres != null)
                    {
                        // Chains each row under the previous row of the same category.
                        _runtimeInputHandler.MapVerticalNavigation(lastDispPres.Button, dispPres.Button);
                    }

                    lastDispPres = dispPres;
                }

                _qualityCatPres.Add(cat);
                lastCatPres = cat;
            }

            // Minor-lateral qualities all go into one category, built only when at least one
            // exists.
            var percStatuses = _characterService.GetPossessionsForCategories(Category.MinorLateral);
            if (percStatuses.Any())
            {
                if (!_toggledGroups.ContainsKey(GeneralCategory))
                {
                    _toggledGroups.Add(GeneralCategory, false);
                }

                var percCat = _statusCategoryFactory.Create(_profilePres.CategoriesContainer);
                percCat.Init(GeneralCategory, _toggledGroups[GeneralCategory]);
                var catNavigation = percCat.HeaderButton.navigation;
                catNavigation.mode = Navigation.Mode.Explicit;
                percCat.HeaderButton.navigation = catNavigation;

                // Appended below the last major header, or becomes the first header when no major
                // groups exist.
                if (lastCatPres != null)
                {
                    _runtimeInputHandler.MapVerticalNavigation(lastCatPres.HeaderButton, percCat.HeaderButton);
                }
                else
                {
                    firstCatButton = percCat.HeaderButton;
                }

                var firstStatusWords = true;
                lastDispPres = null;
                foreach (var quality in percStatuses)
                {
                    var qualityDisp = _qualityPreviewFactory.Create(percCat.PreviewGrid);
                    qualityDisp.Init(quality);

                    var navigationButton = qualityDisp.Button.navigation;
                    navigationButton.mode = Navigation.Mode.None;
                    qualityDisp.Button.navigation = navigationButton;

                    var dispPres = _statusWithWordsFactory.Create(percCat.ExpandedGrid);
                    // Mirrors the major-lateral loop, except that Setup receives true as its
                    // second argument.
                    dispPres.Setup(quality, true);

                    if (firstStatusWords)
                    {
                        percCat.OnClickHeader.Subscribe(x => ToggleGroup(percCat, dispPres.Button.gameObject));

                        var statusWordsNavButton = dispPres.Button.navigation;
                        statusWordsNavButton.mode = Navigation.Mode.Explicit;
                        statusWordsNavButton.selectOnUp = percCat.HeaderButton;
                        statusWordsNavButton.selectOnRight = percCat.HeaderButton;
                        dispPres.Button.navigation = statusWordsNavButton;
                        firstStatusWords = false;
                        percCat.StoreCatAndQualityButton(percCat.HeaderButton, dispPres.Button);
                    }

                    if (lastDispPres != null)
                    {
                        _runtimeInputHandler.MapVerticalNavigation(lastDispPres.Button, dispPres.Button);
                    }

                    lastDispPres = dispPres;
                }

                _qualityCatPres.Add(percCat);
            }

            // Links the lower stat icons down to the first header and that header up to Hearts;
            // with no categories, selection starts on Iron instead.
            if (firstCatButton != null)
            {
                var veilsNavButton = _profilePres.Veils.IconButton.navigation;
                veilsNavButton.selectOnDown = firstCatButton;
                _profilePres.Veils.IconButton.navigation = veilsNavButton;

                var heartNavButton = _profilePres.Hearts.IconButton.navigation;
                heartNavButton.selectOnDown = firstCatButton;
                _profilePres.Hearts.IconButton.navigation = heartNavButton;

                var catButtonNav = firstCatButton.navigation;
                catButtonNav.selectOnUp = _profilePres.Hearts.IconButton;
                firstCatButton.navigation = catButtonNav;

                _runtimeInputHandler.SetFirstSelected(firstCatButton.gameObject);
            }
            else
            {
                _runtimeInputHandler.SetFirstSelected(_profilePres.Iron.IconButton.gameObject);
            }

            _gamepadNavService.CreateGamepadNavInfo(_scrollPanelPresenter.GetButtonContainer(), false, false, true, true,
                false, true);
        }

        /// <summary>
        /// Puts the four stat icons in a 2x2 grid with Iron and Mirrors on top and Hearts and Veils
        /// below. Explicit mode means only these links apply; the downward links from Hearts and
        /// Veils are added later in Show.
        /// </summary>
        private void SetupHighwayNavigation()
        {
            var ironNav = _profilePres.Iron.IconButton.navigation;
            ironNav.mode = Navigation.Mode.Explicit;
            ironNav.selectOnRight = _profilePres.Mirrors.IconButton;
            ironNav.selectOnDown = _profilePres.Hearts.IconButton;
            _profilePres.Iron.IconButton.navigation = ironNav;

            var mirrorsNav = _profilePres.Mirrors.IconButton.navigation;
            mirrorsNav.mode = Navigation.Mode.Explicit;
            mirrorsNav.selectOnLeft = _profilePres.Iron.IconButton;
            mirrorsNav.selectOnDown = _profilePres.Veils.IconButton;
            _profilePres.Mirrors.IconButton.navigation = mirrorsNav;

            var heartsNav = _profilePres.Hearts.IconButton.navigation;
            heartsNav.mode = Navigation.Mode.Explicit;
            heartsNav.selectOnUp = _profilePres.Iron.IconButton;
            heartsNav.selectOnRight = _profilePres.Veils.IconButton;
            _profilePres.Hearts.IconButton.navigation = heartsNav;

            var veilsNav = _profilePres.Veils.IconButton.navigation;
            veilsNav.mode = Navigation.Mode.Explicit;
            veilsNav.selectOnLeft = _profilePres.Hearts.IconButton;
            veilsNav.selectOnUp = _profilePres.Mirrors.IconButton;
            _profilePres.Veils.IconButton.navigation = veilsNav;
        }

        /// <summary>
        /// Flips expansion and records the new state under presenter.Name, which must match the key
        /// used in Show for the state to survive a rebuild; when expanded, selection moves to the
        /// group's first row.
        /// </summary>
        private void ToggleGroup(IStatusQualityCategoryPresenter presenter, GameObject firstSelected)
        {
            presenter.Toggle();
            _toggledGroups[presenter.Name] = presenter.Expanded;
            if (presenter.Expanded)
            {
                _runtimeInputHandler.SetFirstSelected(firstSelected);
            }
        }

        private void SetUpScrollPanel()
        {
            // Reuses a cached slot; because Hide clears it, a new slot is fetched once per
            // opening.
            if (!_recommendedPosition.HasValue)
            {
                _recommendedPosition = Director.GetCorrectPanel();
            }

            _scrollPanelPresenter = _scrollPanelFactory.Create(_recommendedPosition.Value.Value);
            // The close button, the back action and the panel's toggle functions all reach Hide,
            // so every close path runs the same cleanup.
            _scrollPanelPresenter.OnCloseClick.Subscribe(x => Hide());
            _runtimeInputHandler.SetBackAction(Hide);

            _scrollPanelPresenter.SetToggleFunctions(Show, Hide);
            Director.SetPanel(_scrollPanelPresenter, _recommendedPosition.Value.Key);
        }

        private void Hide()
        {
            // Cleared first so the next Show requests a new slot from Director.
            _recommendedPosition = null;

            // Releases the Director slot only while the presenter still compares as non-null.
            if (!_scrollPanelPresenter.Equals(null))
                Director.ClearPanel(_scrollPanelPresenter.CurrentLocation);
            _scrollPanelPresenter.Destroy();
            _currentlyOpen = false;

            // Unpauses only when this was the last open panel.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }

            // Returns selection to the object that was selected when Toggle opened the profile,
            // then forgets it.
            if (_indexBtn != null)
            {
                _runtimeInputHandler.SetFirstSelected(_indexBtn);
            }

            _indexBtn = null;
        }
    }
}
