/*
 * Builds and removes the journal panel, which lists the current character's quests and their
 * objectives. Toggle opens or closes it; Show pauses the game, places a scroll panel through
 * Director, and fills it with one quest presenter per quest, chained for vertical navigation. Each
 * quest's expanded state is kept by quest id across openings. Hide clears and destroys the panel,
 * unpauses only when Director has no panels left, and gives focus back to the button that was
 * selected when the journal was opened. RedrawJournalIfOpen rebuilds the panel with Hide then
 * Show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Journal;
using Skyless.Assets.Code.Skyless.UI.Presenters.Officers;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class JournalController : Controller, IJournalController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IQuestPresenter> _questFactory;
        private readonly IPresenterFactory<IJournalPresenter> _journalPresenterFactory;
        private readonly IPresenterFactory<IObjectivePresenter> _objectiveFactory;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IUIRedrawService _redrawService;
        /// <summary>
        /// Set true by Show and false by Hide; Toggle and RedrawJournalIfOpen branch on it.
        /// </summary>
        private bool _currentlyOpen;

        /// <summary>
        /// Keyed by quest id and never cleared, so a quest expanded in one opening is still
        /// expanded the next time Show builds the list.
        /// </summary>
        private Dictionary<int, bool> _toggledQuests;

        private IScrollPanelPresenter _scrollPanelPresenter;

        /// <summary>
        /// Remembered by Toggle before Show moves the selection; Hide reselects it and then forgets
        /// it.
        /// </summary>
        private GameObject _indexBtn;
        /// <summary>
        /// Cached slot from Director; Hide sets it back to null so every new opening asks Director
        /// again.
        /// </summary>
        private KeyValuePair<PanelOrder, RectTransform>? _recommendedPosition = null;
        
        public JournalController(IGameState gameState, ICharacterService characterService, 
            IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory, 
            IPresenterFactory<IQuestPresenter> questFactory,
            IPresenterFactory<IJournalPresenter>  journalPresenterFactory,
            IPresenterFactory<IObjectivePresenter>  objectiveFactory,
            IStoryFormatter storyFormatter, 
            IRuntimeInputHandler runtimeInputHandler, 
            IGamepadNavService gamepadNavService,
            IUIRedrawService redrawService)
        {
            _storyFormatter = storyFormatter;
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _questFactory = questFactory;
            _journalPresenterFactory = journalPresenterFactory;
            _objectiveFactory = objectiveFactory;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            _redrawService = redrawService;

            _toggledQuests = new Dictionary<int, bool>();
            _redrawService.AssignJournalController(this);
        }

        public void Toggle()
        {
            // Runs first so that a panel destroyed elsewhere, with the flag still true, is hidden.
            // The flag then reads false and Toggle opens a fresh journal instead of trying to
            // close a dead one.
            PresenterNullCheck();
            if (_currentlyOpen)
                Hide();
            else
            {
                // Captured before Show, because Show makes the first quest button the selected
                // object.
                StoreIndexButton(EventSystem.current.currentSelectedGameObject);
                
                Show();
            }
        }

        private void StoreIndexButton(GameObject indexBtn)
        {
                _indexBtn = indexBtn;
        }

        public void RedrawJournalIfOpen()
        {
            PresenterNullCheck();
            if (_currentlyOpen)
            {
                // Hide resets the cached position, so the rebuilt panel may be placed wherever
                // Director now recommends.
                Hide();
                Show();
            }
        }
        
        private void PresenterNullCheck()
        {
            // The reference check alone is not enough: this also catches a presenter that is still
            // referenced but reports itself equal to null, as a destroyed Unity object does.
            if (_scrollPanelPresenter != null && _scrollPanelPresenter.Equals(null) && _currentlyOpen)
            {
                Hide();
            }
        }
        
        public void Show()
        {
            // ForceNotify makes subscribers hear the pause even if the game was already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyOpen = true;
            
            // Must run before the journal presenter is created, since it assigns the scroll panel
            // whose content hosts the journal.
            SetUpScrollPanel();

            var journalPresenter = _journalPresenterFactory.Create(_scrollPanelPresenter.GetContent(), string.Empty);

            // OrderBy is a stable sort, so quests with equal QuestCompleted values keep the order
            // the service returned.
            var questPossessions = _characterService
                .GetPossessionsForCategories(Category.Quest)
                .Where(x => x.Level > 0)
                .OrderBy(x => x.QuestCompleted);
                
                
            IQuestPresenter lastPresenter = null;
            foreach (var quest in questPossessions)
            {                
                // A quest seen for the first time starts collapsed; a known quest keeps its stored
                // state.
                if (!_toggledQuests.ContainsKey(quest.Id))
                    _toggledQuests.Add(quest.Id, false);
                
                //Create The Presenter
                var presenter = _questFactory.Create(journalPresenter.Container, string.Empty);
                
                //Init Presenter
                presenter.Init(quest, _toggledQuests[quest.Id], _characterService.CurrentCharacter, _storyFormatter);
                
                //Get Objectives
                var objectives = _characterService.GetObjectivesForQuest(quest.Id);
                
                //For each objective create an Objective presenter and init it
                foreach (var objective in objectives)
                {
                    // Objectives without LevelDescriptionOnly get no presenter and are not shown.
                    if (objective.LevelDescriptionOnly != null)
                    {
                        var subPresenter = _objectiveFactory.Create(presenter.SubtaskContainer, string.Empty);
                        subPresenter.Init(objective);
                    }
                }

                //Nav setup for both gamepad and keyboard
                if (lastPresenter != null)
                {
                    // Chains each button to the one before it. For quests A, B and C, A becomes
                    // first selected, then A links to B and B links to C.
                    _runtimeInputHandler.MapVerticalNavigation(lastPresenter.Button, presenter.Button);
                }
                else
                {
                    // Navigation is a struct, so it is copied, changed and assigned back.
                    var navigation = presenter.Button.navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    presenter.Button.navigation = navigation;
                    _runtimeInputHandler.SetFirstSelected(presenter.Button.gameObject);
                }
                
                lastPresenter = presenter;

                // Subscribe to the click handler
                presenter.OnClickHeader.Subscribe(x => ToggleQuest(presenter, quest.Id));
            }

            _gamepadNavService.CreateGamepadNavInfo(_scrollPanelPresenter.GetButtonContainer(), false, false, true, true,
                false, true, false, false);
        }

        private void ToggleQuest(IQuestPresenter presenter, int questId)
        {
            presenter.Toggle();
            // Reads the presenter's new state after toggling so the next Show restores it.
            _toggledQuests[questId] = presenter.Expanded;
        }
        
        private void SetUpScrollPanel()
        {
            if (_recommendedPosition == null)
                _recommendedPosition = Director.GetCorrectPanel();

            _scrollPanelPresenter = _scrollPanelFactory.Create(_recommendedPosition.Value.Value, string.Empty);
            _scrollPanelPresenter.Title = "Journal";

            // The close button, the back action and the panel's own toggle functions all close
            // through Hide.
            _scrollPanelPresenter.OnCloseClick.Subscribe(x => Hide());
            _runtimeInputHandler.SetBackAction(Hide);
            
            _scrollPanelPresenter.SetToggleFunctions(Show, Hide);
            
            Director.SetPanel(_scrollPanelPresenter, _recommendedPosition.Value.Key);
        }

        private void Hide()
        {
            _recommendedPosition = null;
            // Director is only cleared for a live presenter, but Destroy is called either way.
            if (!_scrollPanelPresenter.Equals(null)) 
            {
                Director.ClearPanel(_scrollPanelPresenter.CurrentLocation);
            }
            _scrollPanelPresenter.Destroy();
            _currentlyOpen = false;

            // The game stays paused while any other panel is still open.
            if (Director.PanelsEmpty())
                _gameState.GamePaused.SetValueAndForceNotify(false);

            // Returns focus to the button that opened the journal, if one was selected then.
            if (_indexBtn != null)
                _runtimeInputHandler.SetFirstSelected(_indexBtn);
            
            _indexBtn = null;
        }
    }
}
