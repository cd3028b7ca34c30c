/*
 * Builds a pause-time panel that lists the character's Curiosity possessions, grouped by quality
 * group into collapsible categories with explicit gamepad navigation. Toggle and Show open a
 * scroll panel through Director, DisplayPossessions fills it, and GroupIteration wires up each
 * category's header and item buttons. Hide clears the panel and unpauses when Director reports no
 * panels left. It then returns focus to the object that was selected when the panel opened. Each
 * category's expanded state lives in _toggledGroups, which is created once, so it survives closing
 * and redrawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Priderel.Presentation.Constants;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UniRx;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Presenters.Possessions;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class PossessionsController : Controller, IPossessionsController
	{
		private readonly IGameState _gameState;
		private readonly ICharacterService _characterService;
		private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
		private readonly IPresenterFactory<IQualityPreviewPresenter> _qualityPreviewFactory;
		private readonly IPresenterFactory<IPossessionsPresenter> _possessionsPresenterFactory;
		private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
		private readonly IPresenterFactory<IThingPossessionPresenter> _thingPosFactory;
		private readonly IPresenterFactory<IQualityCategoryPresenter> _qualityCatFactory;
		private readonly IUIRedrawService _redrawService;
		private readonly IRuntimeInputHandler _runtimeInputHandler;
		private readonly IGamepadNavService _gamepadNavService;

		/// <summary>
		/// Set true by Show, and false by Hide or by the destroyed-presenter branch of
		/// RedrawPossessionsIfOpen; Toggle uses it to choose between opening and closing.
		/// </summary>
		private bool _currentlyOpen;

		private IScrollPanelPresenter _scrollPanelPresenter;
		private IPossessionsPresenter _posPres;
		/// <summary>
		/// Keyed by category display name, with the value meaning expanded; GroupIteration reads it
		/// to initialise each category and ToggleGroup writes it back.
		/// </summary>
		private Dictionary<string, bool> _toggledGroups;
		/// <summary>
		/// The object that was selected when the panel opened; Hide gives it focus again and then
		/// clears it.
		/// </summary>
		private GameObject _indexBtn;
		/// <summary>
		/// These three trackers only hold meaning during one DisplayPossessions pass: the first
		/// header to select, the previous header for vertical links, and the previous item for
		/// horizontal links.
		/// </summary>
		private Selectable _firstSelectable;
		private Button _prevQualBtn;
		private Button _prevHeaderButton;
		private List<IQualityCategoryPresenter> _qualityCatPres = new List<IQualityCategoryPresenter>();
		/// <summary>
		/// Cached panel slot; while it is set, redraws rebuild in the same slot, and Hide nulls it
		/// so the next open asks Director again.
		/// </summary>
		private KeyValuePair<PanelOrder, RectTransform>? _recommendedPosition;

		public PossessionsController(IGameState gameState,
			ICharacterService characterService,
			IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory,
			IPresenterFactory<IQualityPreviewPresenter> qualityPreviewFactory,
			IPresenterFactory<IPossessionsPresenter> possessionsPresenterFactory,
			IWellKnownQualityProvider wellKnownQualityProvider,
			IPresenterFactory<IThingPossessionPresenter> thingPosFactory,
			IPresenterFactory<IQualityCategoryPresenter> qualityCatFactory,
			IUIRedrawService redrawService,
			IRuntimeInputHandler runtimeInputHandler,
			IGamepadNavService gamepadNavService)
		{
			_gameState = gameState;
			_characterService = characterService;
			_scrollPanelFactory = scrollPanelFactory;
			_qualityPreviewFactory = qualityPreviewFactory;
			_possessionsPresenterFactory = possessionsPresenterFactory;
			_wellKnownQualityProvider = wellKnownQualityProvider;
			_thingPosFactory = thingPosFactory;
			_qualityCatFactory = qualityCatFactory;
			_redrawService = redrawService;
			_redrawService.AssignPossessions(this);
			_toggledGroups = new Dictionary<string, bool>();
			_runtimeInputHandler = runtimeInputHandler;
			_gamepadNavService = gamepadNavService;
		}

		public void Toggle()
		{
			PresenterNullCheck();
			
			if (_currentlyOpen)
			{
				Hide();
			}
			else
			{
				// Captured before Show moves focus, so Hide can restore it.
				StoreIndexButton(EventSystem.current.currentSelectedGameObject);
				Show();
			}
		}

		private void PresenterNullCheck()
		{
			// A reference that is not null yet equals null, as a destroyed Unity object does,
			// means the panel vanished without Hide; Hide is run so the open flag does not stay
			// stale.
			if(_scrollPanelPresenter != null && _scrollPanelPresenter.Equals(null) && _currentlyOpen == true)
			{
				Hide();
			}
		}
		private void StoreIndexButton(GameObject indexBtn)
		{
			_indexBtn = indexBtn;
		}

		public void Show()
		{
			// Force-notify tells subscribers even when the game is already paused.
			_gameState.GamePaused.SetValueAndForceNotify(true);

			_currentlyOpen = true;

			DisplayPossessions();
		}

		private void DisplayPossessions()
		{
			SetUpScrollPanel();
			_posPres = _possessionsPresenterFactory.Create(
				_scrollPanelPresenter.GetContent(), string.Empty);
			_posPres.SetCurrency(
				_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
			// Matching lowercases both sides, so a group keyed "bohemia" goes to the top section
			// and one keyed "weapons" goes below; each section is then sorted by key.
			var groupsAtTop = new List<string>{"Academe", "Bohemia", "Establishment", "Villainy", "Passenger", "Lodgings", "Your Soul"};
			// Keys are lowercased, so "Bohemia" and "bohemia" merge into one group.
			var possToSort = _characterService.GetPossessionsForCategories(Category.Curiosity)
				.GroupBy(x => x.QualityGroup.ToLower()).ToList();

			var stuffAtTop = possToSort.Where(x => groupsAtTop.Any(s => x.Key == s.ToLower())).OrderBy(y => y.Key);
			var stuffBelow = possToSort.Where(x => groupsAtTop.All(s => x.Key != s.ToLower())).OrderBy(y => y.Key);

			// Reset so the new buttons are not linked to buttons from an earlier render.
			_prevQualBtn = null;
			_prevHeaderButton = null;
			_firstSelectable = null;
			_qualityCatPres = new List<IQualityCategoryPresenter>();

			// An OrderBy result is not an IList, so ToList runs the query once instead of on every
			// Any and loop.
			var stuffAtTopList = stuffAtTop as IList<IGrouping<string, PossessionPresentation>> ?? stuffAtTop.ToList();
			var stuffBelowList = stuffBelow as IList<IGrouping<string, PossessionPresentation>> ?? stuffBelow.ToList();
			// With nothing to show there is no button to select, so the footer selection is
			// cleared instead.
			if (!stuffAtTopList.Any() && !stuffBelowList.Any())
			{
				_runtimeInputHandler.ClearFooterSelection();
			}
			
			if (stuffAtTopList.Any())
			{
				GroupIteration(stuffAtTopList);
			}

			if (stuffBelowList.Any())
			{
				GroupIteration(stuffBelowList);
			}

			// Set to the first header built, so a top-section group wins over the lower section.
			if (_firstSelectable != null)
			{
				_runtimeInputHandler.SetFirstSelected(_firstSelectable.gameObject);
			}
			_gamepadNavService.CreateGamepadNavInfo(_scrollPanelPresenter.GetButtonContainer(), false, false, true, true, false, true, false, false);
		}

		private void GroupIteration(IEnumerable<IGrouping<string, PossessionPresentation>> groups)
		{
			foreach (var qualityGroup in groups)
			{
				// Reset per group so horizontal links never cross from one category into the next.
				_prevQualBtn = null;
				// The default-tag group is shown as "Misc"; any other group takes the original
				// casing from its first item, since the key was lowercased.
				var catName = qualityGroup.Key == PresentationConstants.DEFAULT_QUALITY_GROUP_TAG
					? "Misc"
					: qualityGroup.FirstOrDefault().QualityGroup;

				// A category seen for the first time starts collapsed.
				if (!_toggledGroups.ContainsKey(catName))
					_toggledGroups.Add(catName, false);

				var cat = _qualityCatFactory.Create(_posPres.CategoryContainer, string.Empty);
				cat.Init(catName, _toggledGroups[catName]);

				var navigation = cat.HeaderButton.navigation;
				// Explicit mode so the header moves only along the links mapped below.
				navigation.mode = Navigation.Mode.Explicit;
				cat.HeaderButton.navigation = navigation;
				
				// The first header becomes the initial selection, and each later header is linked
				// vertically to the one before.
				if (_prevHeaderButton == null)
				{
					_firstSelectable = cat.HeaderButton;
				}
				else
				{
					_runtimeInputHandler.MapVerticalNavigation(_prevHeaderButton, cat.HeaderButton);
				}

				var isFirstPoss = true;
				foreach (var possPres in qualityGroup)
				{
					var qPres = _qualityPreviewFactory.Create(cat.PreviewGrid, string.Empty);
					qPres.Init(possPres);
					var navigation2 = qPres.Button.navigation;
					// Preview buttons are taken out of navigation, so only the expanded-grid
					// buttons can be reached.
					navigation2.mode = Navigation.Mode.None;
					qPres.Button.navigation = navigation2;

					var disp = _thingPosFactory.Create(cat.ExpandedGrid, string.Empty);
					disp.Init(possPres, false, false);

					// Only the first item hooks the header click, so a click toggles the group
					// once and passes that item's button as the selection target on expand.
					if (isFirstPoss)
					{
						cat.OnClickHeader.Subscribe(x => { ToggleGroup(cat, disp.Button.gameObject); });
						
						var navigation3 = disp.Button.navigation;
						navigation3.mode = Navigation.Mode.Explicit;
						navigation3.selectOnUp = cat.HeaderButton;
						disp.Button.navigation = navigation3;
						
						cat.StoreCatAndQualityButton(cat.HeaderButton, disp.Button);
						isFirstPoss = false;
					}
					

					if (_prevQualBtn != null)
					{ 
						_runtimeInputHandler.MapHorizontalNavigation(_prevQualBtn, disp.Button);
					}
					// Read after the horizontal mapping, so whatever that mapping set, every item
					// ends up with up and right pointing to its header.
					var navigation4 = disp.Button.navigation;
					navigation4.selectOnUp = cat.HeaderButton;
					navigation4.selectOnRight = cat.HeaderButton;
					disp.Button.navigation = navigation4;
					
					_prevQualBtn = disp.Button;
				}

				_prevHeaderButton = cat.HeaderButton;
				_qualityCatPres.Add(cat);
			}
		}

		public void RedrawPossessionsIfOpen()
		{
			PresenterNullCheck();
			
			if (!_currentlyOpen) return;

			// If the possessions presenter was destroyed, the panel is torn down and marked closed
			// instead of rebuilt.
			if (_posPres.Equals(null))
			{
				_posPres.Destroy();
				_scrollPanelPresenter.Destroy();
				_currentlyOpen = false;
			}
			else
			{
				// Rebuilds without Hide, so the pause state, _indexBtn and the cached slot all
				// stay as they were.
				_posPres.Destroy();
				_scrollPanelPresenter.Destroy();
				DisplayPossessions();
			}
		}

		private void ToggleGroup(IQualityCategoryPresenter presenter, GameObject firstSelected)
		{
			presenter.Toggle();
			// Stored so a redraw or reopen shows the category the same way.
			_toggledGroups[presenter.Name] = presenter.Expanded;
			if (presenter.Expanded)
			{
				// Focus moves to the first item only on expand; collapsing leaves the selection
				// alone.
				_runtimeInputHandler.SetFirstSelected(firstSelected);
			}
		}

		private void SetUpScrollPanel()
		{
			if (_recommendedPosition == null)
			{
				_recommendedPosition = Director.GetCorrectPanel();
			}
			// Create receives the transform part of the slot, and SetPanel below receives the
			// order part.
			_scrollPanelPresenter = _scrollPanelFactory.Create(_recommendedPosition.Value.Value, string.Empty);
			_scrollPanelPresenter.Title = "Possessions";
			// The close button, the back action and the panel's own toggle all route to Hide and
			// Show.
			_scrollPanelPresenter.OnCloseClick.Subscribe(x => Hide());
			_runtimeInputHandler.SetBackAction(Hide);
			_scrollPanelPresenter.SetToggleFunctions(Show, Hide);
			Director.SetPanel(_scrollPanelPresenter, _recommendedPosition.Value.Key);
		}

		private void Hide()
		{
			_recommendedPosition = null;
			// The Director slot is cleared only for a live presenter, but Destroy runs either way.
			if (!_scrollPanelPresenter.Equals(null))
			{
				Director.ClearPanel(_scrollPanelPresenter.CurrentLocation);
			}
			_scrollPanelPresenter.Destroy();
			_currentlyOpen = false;
			
			// The game resumes only when no other panel is still open.
			if (Director.PanelsEmpty())
			{
				_gameState.GamePaused.SetValueAndForceNotify(false);
			}

			if (_indexBtn != null)
			{
				_runtimeInputHandler.SetFirstSelected(_indexBtn);
			}

			_indexBtn = null;
		}
	}
}
