/*
 * Shows the character's officers, slot by slot, in a scroll panel that the Director places, and
 * pauses the game while it is open. Show walks each officer slot from the well-known quality
 * provider and creates one possession presenter per officer, binding its button by equipment
 * status. Putting an officer on duty equips them on the character, tells the character observable
 * and rebuilds the panel by Hide then Show. The constructor registers this controller with the
 * redraw service. Hide unpauses only when the Director reports no panels left.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.Provider;
using Priderel.Presentation.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Officers;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The officers panel: every officer the character has, slot by slot. Clicking an officer on duty opens
    /// that officer's storylet beside the panel; clicking one off duty puts them on duty in their post.
    /// </summary>
    public class OfficersController : Controller, IOfficersController
    {
        private readonly IPresenterFactory<IScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IOfficersPresenter> _officersFactory;
        private readonly IPresenterFactory<IThingPossessionPresenter> _officerFactory;
        private readonly ICharacterService _characterService;
        /// <summary>
        /// The concrete CharacterObservable, used to report an equip made here.
        /// </summary>
        private readonly CharacterObservable _characterObservable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly List<IThingPossessionPresenter> _officers = new List<IThingPossessionPresenter>();
        private IScrollPanelPresenter _panel;
        /// <summary>
        /// The open state; _panel is not nulled by Hide, so this flag, not the panel, decides.
        /// </summary>
        private bool _isOpen;

        /// <summary>
        /// Injected after construction: the storylet controller is built on other controllers.
        /// </summary>
        [Inject]
        public IStoryletController StoryletController { get; set; }

        public OfficersController(IPresenterFactory<IScrollPanelPresenter> scrollPanelFactory,
            IPresenterFactory<IOfficersPresenter> officersFactory,
            IPresenterFactory<IThingPossessionPresenter> officerFactory, ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider, IGameState gameState,
            IRuntimeInputHandler runtimeInputHandler, IUIRedrawService redrawService, CharacterObservable characterObservable)
        {
            _characterObservable = characterObservable;
            _scrollPanelFactory = scrollPanelFactory;
            _officersFactory = officersFactory;
            _officerFactory = officerFactory;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _runtimeInputHandler = runtimeInputHandler;
            redrawService.AssignOfficersController(this);
        }

        public void Toggle()
        {
            if (_isOpen)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void RedrawOfficersIfOpen()
        {
            // Rebuilding by Hide then Show reads the possessions afresh; Show pauses the game
            // again.
            if (_isOpen)
            {
                Hide();
                Show();
            }
        }

        private void Show()
        {
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _isOpen = true;
            // The pair's Value is the parent to build under and its Key the panel order given to
            // SetPanel.
            var position = Director.GetCorrectPanel();
            _panel = _scrollPanelFactory.Create(position.Value, string.Empty);
            _panel.Title = "Officers";
            _panel.OnCloseClick.Subscribe(x => Hide());
            _panel.SetToggleFunctions(Show, Hide);
            Director.SetPanel(_panel, position.Key);
            _runtimeInputHandler.SetBackAction(Hide);

            var officers = _officersFactory.Create(_panel.GetContent(), string.Empty);
            _officers.Clear();
            foreach (var slot in _wellKnownQualityProvider.Officers())
            {
                foreach (var officer in _characterService.GetPossessionsForSlot(slot))
                {
                    var presenter = _officerFactory.Create(officers.Container, string.Empty);
                    presenter.Init(officer, true, false);
                    var storyId = officer.UsableStoryId;
                    // Copied into locals so each button's closure keeps its own officer's ids.
                    var officerId = officer.Id;
                    // An equipped officer with no story, or one in any other state, gets no click
                    // action.
                    if (officer.EquipmentStatus == EquipmentStatus.Equipped && storyId > 0)
                    {
                        presenter.SetButton(() => OpenStorylet(storyId));
                    }
                    else if (officer.EquipmentStatus == EquipmentStatus.Equippable)
                    {
                        presenter.SetButton(() => PutOnDuty(officerId));
                    }
                    _officers.Add(presenter);
                }
            }
            if (_officers.Count > 0)
            {
                _runtimeInputHandler.SetFirstSelected(_officers[0].Button.gameObject);
            }
        }

        private void PutOnDuty(int officerId)
        {
            // Looks up the possession by id and equips its quality on the character, then on the
            // observable.
            var officer = _characterService.CurrentCharacter.GetPossession(officerId).AssociatedQuality;
            _characterService.CurrentCharacter.EquipThing(officer);
            _characterObservable.EquipThing(officer);
            RedrawOfficersIfOpen();
        }

        private void OpenStorylet(int storyId)
        {
            // The storylet opens on the other side from the officers panel: officers in Primary
            // put it in Secondary, and the reverse.
            var position = _panel.CurrentLocation == PanelOrder.Primary ? PanelOrder.Secondary : PanelOrder.Primary;
            StoryletController.OpenOfficerStorylet(storyId, position);
        }

        private void Hide()
        {
            if (!_isOpen)
            {
                return;
            }
            _isOpen = false;
            _officers.Clear();
            // Equals(null) rather than a reference check lets a presenter that is a destroyed
            // Unity object skip clearing the Director's slot.
            if (!_panel.Equals(null))
            {
                Director.ClearPanel(_panel.CurrentLocation);
            }
            _panel.Destroy();
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }
    }
}
