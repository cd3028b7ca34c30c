/*
 * Builds, refreshes and tears down the ship hold panel. Opening it creates a scroll panel, a hold
 * presenter and a ship diagram, pauses the game, and fills the panel with equipment slots,
 * accepted prospects, unslotted equipment, goods and empty hold slots. RedrawHold is the central
 * refresh: it recreates the diagram and every child presenter list, then rebuilds explicit gamepad
 * navigation between slot buttons, prospects, the jettison button and hold items. Clicking a hold
 * equipment item arms slot listening, so the next click on a compatible slot equips it, and
 * clicking an equipped item unequips it, asking for confirmation when docked and hull or crew
 * would drop. Navigation building depends on order and on shared fields: the jettison button must
 * be reset and the prospects built before slot and hold-item links are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Navigation = UnityEngine.UI.Navigation;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Hands itself to the bank, redraw and prospects services in the constructor, and again on
    /// every Toggle, before any panel exists.
    /// </summary>
    public class HoldController : Controller, IHoldController, IController
    {
        private readonly IPresenterFactory<IHoldPresenter> _holdFactory;
        private readonly IPresenterFactory<ISlotPresenter> _slotFactory;
        /// <summary>
        /// Factory for goods presenters, one created per unit of each goods possession's level.
        /// </summary>
        private IPresenterFactory<IThingPossessionPresenter> _holdItemFactory;
        private readonly IPresenterFactory<IScrollPanelPresenter> _panelFactory;
        private readonly IPresenterFactory<IProspectSlotPresenter> _prospectSlotFactory;
        private readonly IPresenterFactory<ILocoPresenter> _locoPresenterFactory;
        private readonly IPresenterFactory<IEquipmentSlotPresenter> _equipmentSlotPresenterFactory;
        private readonly IPresenterFactory<IEquipmentPresenter> _equipmentPresenterFactory;

        private readonly IJettisonController _jettisonController;

        private readonly IGameState _gameState;
        private readonly IEquipmentService _equipmentService;
        private readonly ICharacterService _characterService;
        private readonly IBankService _bankService;
        private readonly IProspectsAndBargainsService _prospectsAndBargainsService;
        private readonly global::Priderel.Core.Provider.IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly global::Priderel.Core.DataInterfaces.IQualityRepository _qualityRepository;
        private readonly IPlayerShipService _playerShipService;
        private readonly ISFXService _sfxService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IHUDController _hudController;
        private readonly IUIRedrawService _redrawService;
        private readonly IConfiguration _configuration;

        /// <summary>
        /// True between a completed Show and the next Hide; Toggle, PresenterNullCheck and
        /// RedrawHoldIfOpen all branch on it.
        /// </summary>
        private bool _currentlyOpen;
        /// <summary>
        /// Outer panel created in Show and destroyed in Hide; the hold presenter lives inside its
        /// content.
        /// </summary>
        private IScrollPanelPresenter _scrollPanel;
        private IHoldPresenter _holdPresenter;
        /// <summary>
        /// Equipment slot presenters placed on the ship diagram, destroyed and rebuilt on each
        /// redraw; ListenForSlot walks this list to highlight targets.
        /// </summary>
        private readonly List<IEquipmentSlotPresenter> _slots = new List<IEquipmentSlotPresenter>();
        /// <summary>
        /// Prospect slot presenters in display order; index 0 becomes _firstProspect and the order
        /// decides the left/right links.
        /// </summary>
        private readonly List<IProspectSlotPresenter> _prospects = new List<IProspectSlotPresenter>();
        /// <summary>
        /// Entries are added slot-then-content for each item, followed by bare slots for free
        /// space, so index 1 is the content presenter of the first filled slot when any item
        /// exists.
        /// </summary>
        private readonly List<IPresenter> _holdSlots = new List<IPresenter>();
		
        private ILocoPresenter _locoPresenter;
        /// <summary>
        /// Last button in the current chain of hold items, used to link the next item left and
        /// right; reset between the equipment and goods runs.
        /// </summary>
        private Button _previousButton;
        private Button _jettisonButton;
        /// <summary>
        /// Button of the final unslotted equipment item, so the first goods item can link left to
        /// it; null when there is no equipment.
        /// </summary>
        private Button _lastEquipmentItem;
        /// <summary>
        /// First prospect button; slots navigate down to it and the jettison button navigates up to
        /// it, so it is rebuilt before the slots.
        /// </summary>
        private Button _firstProspect;

        private const string DEFAULT_SHIP_DIAGRAM = "defaultship";
        /// <summary>
        /// Set when an unslotted item is clicked and cleared by DisplayHoldSlots, which runs at the
        /// end of every redraw.
        /// </summary>
        private bool _listeningForSlot;
        /// <summary>
        /// Holds the slot whose removal waits on the confirmation dialog, read later by SetHull or
        /// SetCrew.
        /// </summary>
        private IEquipmentSlotPresenter _itemToUnequip;
        /// <summary>
        /// UI object that was selected when the hold opened; Hide selects it again and then clears
        /// it.
        /// </summary>
        private GameObject _indexBtn;

        /// <summary>
        /// Panel order and anchor; Show asks Director for one only when null, and Hide clears it so
        /// the next open asks again.
        /// </summary>
        private KeyValuePair<PanelOrder, RectTransform>? _recommendedPosition;
        public HoldController(IPresenterFactory<IHoldPresenter> holdFactory,
            IPresenterFactory<ISlotPresenter> slotFactory,
            IPresenterFactory<IThingPossessionPresenter> holdItemFactory,
            IPresenterFactory<IProspectSlotPresenter> prospectSlotFactory,
            IPresenterFactory<ILocoPresenter> locoPresenterFactory,
            IPresenterFactory<IEquipmentSlotPresenter> equipmentSlotPresenterFactory,
            IPresenterFactory<IEquipmentPresenter> equipmentPresenterFactory,
            IJettisonController jettisonController,
            IGameState gameState,
            IEquipmentService equipmentService,
            ICharacterService characterService,
            IBankService bankService,
            IProspectsAndBargainsService prospectAndBargainsService,
            global::Priderel.Core.Provider.IWellKnownQualityProvider wellKnownQualityProvider,
            global::Priderel.Core.DataInterfaces.IQualityRepository qualityRepository,
            IPlayerShipService playerShipService,
            ISFXService sfxService,
            IPresenterFactory<IScrollPanelPresenter> panelFactory,
            IUIRedrawService redrawService,
            IConfiguration configuration,
            IRuntimeInputHandler runtimeInputHandler,
            IGamepadNavService gamepadNavService,
            IHUDController hudController)
        {
            _holdFactory = holdFactory;
            _slotFactory = slotFactory;
            _holdItemFactory = holdItemFactory;
            _prospectSlotFactory = prospectSlotFactory;
            _locoPresenterFactory = locoPresenterFactory;
            _equipmentSlotPresenterFactory = equipmentSlotPresenterFactory;
            _equipmentPresenterFactory = equipmentPresenterFactory;
            _jettisonController = jettisonController;
            _gameState = gameState;
            _equipmentService = equipmentService;
            _characterService = characterService;
            _bankService = bankService;
            _prospectsAndBargainsService = prospectAndBargainsService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
            _playerShipService = playerShipService;
            _panelFactory = panelFactory;
            _sfxService = sfxService;
            _redrawService = redrawService;
            _hudController = hudController;
            _configuration = configuration;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            // Registration happens once here and is repeated in Toggle for the bank and prospects
            // services.
            _bankService.StoreHoldController(this);
            _redrawService.AssignHold(this);
            _prospectsAndBargainsService.StoreHoldController(this);
        }

        /// <summary>
        /// Re-registers with the bank and prospects services, clears stale open state via
        /// PresenterNullCheck, then hides if open or shows otherwise.
        /// </summary>
        public void Toggle()
        {
            _bankService.StoreHoldController(this);
            _prospectsAndBargainsService.StoreHoldController(this);
            PresenterNullCheck();

            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                // Captured before Show, because Show moves the selection to the first hold item.
                StoreIndexButton(EventSystem.current.currentSelectedGameObject);
                Show();
            }
        }

        /// <summary>
        /// When the scroll panel reports itself equal to null while the field still holds a
        /// reference, as a destroyed Unity object does, and the hold is marked open, Hide resets
        /// the state so the next toggle opens a fresh panel.
        /// </summary>
        private void PresenterNullCheck()
        {
            if (_scrollPanel != null && _scrollPanel.Equals(null) && _currentlyOpen)
            {
                Hide();
            }
        }

        public bool IsOpen()
        {
            return _currentlyOpen;
        }

        /// <summary>
        /// Order matters: the panel and hold presenter must exist and the jettison button must be
        /// reset before RedrawHold, which fills them and writes navigation into that button.
        /// _currentlyOpen is only set afterwards.
        /// </summary>
        private void Show()
        {
            if (_recommendedPosition == null)
            {
                _recommendedPosition = Director.GetCorrectPanel();
            }

            // The scroll panel is placed at the recommended anchor, and the hold presenter is
            // parented to that panel's content.
            _scrollPanel = _panelFactory.Create(_recommendedPosition.Value.Value, string.Empty);
            _holdPresenter = _holdFactory.Create(_scrollPanel.GetContent(), string.Empty);
            // Lets the panel itself reopen or close the hold through these two methods.
            _scrollPanel.SetToggleFunctions(Show, Hide);
            Director.SetPanel(_scrollPanel, _recommendedPosition.Value.Key);
            PossessionPresentation locoPossessionPresentation = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            _holdPresenter.Initialise(locoPossessionPresentation);
            _holdPresenter.DisplayEngineProblemText(_characterService.CurrentCharacter.HasQualityAtExactLevel(
                _wellKnownQualityProvider.EngineProblems(), 1));
            // Captured after the click handler is set; prospect and hold item navigation later
            // write links into this button.
            _holdPresenter.JettisonButton.SetOnClick(OpenJettison);
            _jettisonButton = _holdPresenter.JettisonButton;
            // Clears all links in explicit mode, so stale targets from a previous open cannot
            // remain.
            SetupJettisonButton();
            // The close button and the back action both run Hide, so there are two closing paths
            // that share the same cleanup.
            _scrollPanel.OnCloseClick.Subscribe(x => Hide());
            _runtimeInputHandler.SetBackAction(Hide);
            // Created here only so that RedrawHold, which destroys _locoPresenter first, has one
            // to destroy.
            _locoPresenter = _locoPresenterFactory.Create(_holdPresenter.GetDiagramContainer(), DEFAULT_SHIP_DIAGRAM);

            _locoPresenter.Blueprint = _playerShipService.ReturnShipBlueprint(locoPossessionPresentation.QualityId);
            
            RedrawHold();
            _currentlyOpen = true;
            // Forces a notification even when the value is already true.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _gamepadNavService.CreateGamepadNavInfo(_scrollPanel.GetButtonContainer(), false, false, true, true, false, true, false, false);
        }

        /// <summary>
        /// Rebuilds everything inside the open panel: the ship diagram, the name, the engine
        /// problem text, the enhancement figures, the hold occupancy, the prospects, the equipment
        /// slots and the hold contents. Each presenter list is destroyed and cleared before it is
        /// filled again. Callers must have created _holdPresenter and _locoPresenter first.
        /// </summary>
        private void RedrawHold()
        {
            int maxHold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            PossessionPresentation locoPossessionPresentation =
                _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            // The diagram is recreated so that a changed locomotive gets its own blueprint and
            // slot rectangles.
            _locoPresenter.Destroy();
            _locoPresenter = _locoPresenterFactory.Create(_holdPresenter.GetDiagramContainer(), DEFAULT_SHIP_DIAGRAM);
            _locoPresenter.Blueprint = _playerShipService.ReturnShipBlueprint(locoPossessionPresentation.QualityId);
            _holdPresenter.UpdateName(locoPossessionPresentation);
            _holdPresenter.DisplayEngineProblemText(_characterService.CurrentCharacter.HasQualityAtExactLevel(
                _wellKnownQualityProvider.EngineProblems(), 1));

            // The dictionary indexer requires each of the three qualities to be present as a key
            // in the locomotive's enhancements.
            int quartersEnhance = locoPossessionPresentation.Enhancements[_wellKnownQualityProvider.Quarters()];
            int holdEnhance = locoPossessionPresentation.Enhancements[_wellKnownQualityProvider.MaxHold()];
            int hullEnhance = locoPossessionPresentation.Enhancements[_wellKnownQualityProvider.MaxHull()];

            int quartersTotal = _characterService.CurrentCharacter.
                GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());
            
            int maxHoldTotal = _characterService.CurrentCharacter.
                GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            
            int hullTotal = _characterService.CurrentCharacter.
                GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());

            // Each pair is the locomotive's enhancement and the remainder of the effective total.
            // For example, quarters effective 10 with enhancement 4 gives (4, 6).
            _holdPresenter.SetEnhancements(new KeyValuePair<int,int> (quartersEnhance, quartersTotal-quartersEnhance), 
                new KeyValuePair<int,int>(holdEnhance,maxHoldTotal-holdEnhance), 
                new KeyValuePair<int,int>(hullEnhance, hullTotal-hullEnhance));
            
            _holdPresenter.SetOccupiedHold(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()), maxHold);
            // Prospects come first because slot navigation reads _prospects and _firstProspect.
            // Slots come next because ConfigureSlotUiNavigation points the jettison button up at
            // the first prospect. Hold items come last.
            _prospects.ForEach(x => x.Destroy());
            _prospects.Clear();
            DisplayProspects();
            _slots.ForEach(x => x.Destroy());
            _slots.Clear();
            DisplaySlots();
            _holdSlots.ForEach(x => x.Destroy());
            _holdSlots.Clear();
            DisplayHoldSlots(maxHold);
            _hudController.UpdateForEnhancements();
        }

        /// <summary>
        /// Creates one presenter per available slot at the diagram position for its category and
        /// type, attaches any equipped item, and sorts the presenters into category lists for
        /// navigation.
        /// </summary>
        private void DisplaySlots()
        {
            List<Slot> ineligibleSlots = new List<Slot>();
            // Only while the heat bar is halved are the character's ineligible things used;
            // otherwise the empty list means no equipped item is flagged.
            if (_gameState.HeatBarHalved.Value)
            {
                ineligibleSlots = _characterService.CurrentCharacter.IneligibleThings;
            }

            List<IEquipmentSlotPresenter> weapons = new List<IEquipmentSlotPresenter>();
            List<IEquipmentSlotPresenter> scout = new List<IEquipmentSlotPresenter>();
            List<IEquipmentSlotPresenter> bridge = new List<IEquipmentSlotPresenter>();
            List<IEquipmentSlotPresenter> hull = new List<IEquipmentSlotPresenter>();
            List<IEquipmentSlotPresenter> aux = new List<IEquipmentSlotPresenter>();

            foreach (Slot slot in _characterService.CurrentCharacter.AvailableSlots)
            {
                IEquipmentSlotPresenter slotPres = _equipmentSlotPresenterFactory.Create(_locoPresenter.GetSlotRect(slot.Category, slot.Type), string.Empty);
                slotPres.Init(slot, false);
                _slots.Add(slotPres);
                
                if (slot.EquippedItem != null)
                {
                    // An equipped item is flagged when any ineligible slot shares this slot's
                    // EquipmentQualityId.
                    AddEquipmentToSlot(slotPres, slot.EquippedItem, ineligibleSlots.Any(x => x.EquipmentQualityId == slot.EquipmentQualityId));
                }

                // Weapon, small weapon and large weapon slots are all treated as one weapons group
                // for navigation.
                if (slot.Category == global::Priderel.Interfaces.Enums.Category.Weapon ||
                    slot.Category == global::Priderel.Interfaces.Enums.Category.SmallWeapon ||
                    slot.Category == global::Priderel.Interfaces.Enums.Category.LargeWeapon)
                {
                    weapons.Add(slotPres);
                }

                if (slot.Category == global::Priderel.Interfaces.Enums.Category.Scout)
                {
                    scout.Add(slotPres);
                }

                if (slot.Category == global::Priderel.Interfaces.Enums.Category.Auxiliary)
                {
                    aux.Add(slotPres);
                }

                if (slot.Category == global::Priderel.Interfaces.Enums.Category.Bridge)
                {
                    bridge.Add(slotPres);
                }

                if (slot.Category == global::Priderel.Interfaces.Enums.Category.Plating)
                {
                    hull.Add(slotPres);
                }
            }

            // Categories other than the five listed are neither added to a group nor given links
            // here.
            ConfigureSlotUiNavigation(weapons, scout, bridge, hull, aux);
        }

        /// <summary>
        /// Writes explicit gamepad links between the slot groups. Weapons form a vertical pair,
        /// scout sits to their left, and bridge, plating and aux form rows whose ends wrap to
        /// scout. Downward links lead to the first prospect. Navigation is a struct, so each copy
        /// is edited and then assigned back, both to the slot button and to any equipped-item
        /// button inside it.
        /// </summary>
        private void ConfigureSlotUiNavigation(List<IEquipmentSlotPresenter> weapons, List<IEquipmentSlotPresenter> scout,
            List<IEquipmentSlotPresenter> bridge, List<IEquipmentSlotPresenter> plating, List<IEquipmentSlotPresenter> aux)
        {
            foreach (IEquipmentSlotPresenter slotPresenter in weapons)
            {
                //slots normally, no equipment loaded in
                Navigation slotNav = slotPresenter.Button.navigation;
                Button slotQualityButton = slotPresenter.QualityContainer.GetComponentInChildren<Button>();
                slotNav.mode = Navigation.Mode.Explicit;

                // Weapon 0 links down to weapon 1. Every later weapon links up to weapon 0 and
                // down to the first prospect, and all weapons link left to the first scout slot.
                if (weapons.IndexOf(slotPresenter) == 0)
                {
                    slotNav.selectOnDown = ReturnButtonForPresenter(weapons[1]);
                }
                else
                {
                    slotNav.selectOnUp = ReturnButtonForPresenter(weapons[0]);
                    slotNav.selectOnDown = _firstProspect;
                }
                
                slotNav.selectOnLeft = ReturnButtonForPresenter(scout[0]);

                if (slotQualityButton != null)
                {
                    slotQualityButton.navigation = slotNav;
                }
                slotPresenter.Button.navigation = slotNav;

                // Runs once per weapon with the same result: every prospect links up to the second
                // weapon slot.
                foreach (IProspectSlotPresenter prospectSlotPresenter in _prospects)
                {
                    Navigation prospectNav = prospectSlotPresenter.Button.navigation;
                    prospectNav.selectOnUp = ReturnButtonForPresenter(weapons[1]);
                    prospectSlotPresenter.Button.navigation = prospectNav;
                }
            }

            foreach (IEquipmentSlotPresenter slotPresenter in scout)
            {
                //slots normally, no equipment loaded in
                Navigation slotNav = slotPresenter.Button.navigation;
                Button slotQualityButton = slotPresenter.QualityContainer.GetComponentInChildren<Button>();
                slotNav.mode = Navigation.Mode.Explicit;
                // Scout links right and up to the first weapon and down to the second one. Left
                // goes to the last bridge slot, or failing that the last plating slot, or failing
                // that the last aux slot.
                slotNav.selectOnRight = ReturnButtonForPresenter(weapons[0]);
                slotNav.selectOnUp = ReturnButtonForPresenter(weapons[0]);

                if (bridge.Count >= 1)
                {
                    slotNav.selectOnLeft = ReturnButtonForPresenter(bridge[bridge.Count - 1]);
                }
                else if (plating.Count >= 1)
                {
                    slotNav.selectOnLeft = ReturnButtonForPresenter(plating[plating.Count - 1]);
                }
                else if (aux.Count >= 1)
                {
                    slotNav.selectOnLeft = ReturnButtonForPresenter(aux[aux.Count - 1]);
                }
                
                slotNav.selectOnDown = ReturnButtonForPresenter(weapons[1]);

                if (slotQualityButton != null)
                {
                    slotQualityButton.navigation = slotNav;
                }
                slotPresenter.Button.navigation = slotNav;
            }

            // Bridge slots form a row. For example, with three slots, B0 goes right to B1, B1 goes
            // left to B0 and right to B2, and B2 goes left to B1 and right to scout. B0 goes left
            // to aux[0] when aux exists.
            foreach (IEquipmentSlotPresenter slotPresenter in bridge)
            {
                //slots normally, no equipment loaded in
                Navigation slotNav = slotPresenter.Button.navigation;
                Button slotQualityButton = slotPresenter.QualityContainer.GetComponentInChildren<Button>();
                slotNav.mode = Navigation.Mode.Explicit;

                // Down goes to the first plating slot, or to the first prospect when there is no
                // plating.
                if (plating.Count >= 1)
                {
                    slotNav.selectOnDown = ReturnButtonForPresenter(plating[0]);
                }
                
                if (bridge.IndexOf(slotPresenter) == 0)
                {
                    if (aux.Count >= 1)
                    {
                        slotNav.selectOnLeft = ReturnButtonForPresenter(aux[0]);
                    }
                    slotNav.selectOnRight = bridge.Count > 1 ? ReturnButtonForPresenter(bridge[1]) : ReturnButtonForPresenter(scout[0]);
                }
                else
                {
                    slotNav.selectOnLeft = ReturnButtonForPresenter(bridge[bridge.IndexOf(slotPresenter) - 1]);
                    if (bridge.IndexOf(slotPresenter) == bridge.Count-1)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(scout[0]);
                    }
                    else if (bridge.Count > bridge.IndexOf(slotPresenter) + 1)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(bridge[bridge.IndexOf(slotPresenter)+1]);
                    }
                }

                if (plating.Count <= 0)
                {
                    slotNav.selectOnDown = _firstProspect;
                }

                if (slotQualityButton != null)
                {
                    slotQualityButton.navigation = slotNav;
                }
                slotPresenter.Button.navigation = slotNav;
            }

            // Plating slots form a row with the same end rules as bridge. Each goes up to the
            // first bridge slot and always down to the first prospect.
            foreach (IEquipmentSlotPresenter slotPresenter in plating)
            {
                //slots normally, no equipment loaded in
                Navigation slotNav = slotPresenter.Button.navigation;
                Button slotQualityButton = slotPresenter.QualityContainer.GetComponentInChildren<Button>();
                slotNav.mode = Navigation.Mode.Explicit;
                slotNav.selectOnUp = ReturnButtonForPresenter(bridge[0]);

                if (plating.IndexOf(slotPresenter) == 0)
                {
                    if (aux.Count >= 1)
                    {
                        slotNav.selectOnLeft = ReturnButtonForPresenter(aux[0]);
                    }
                    slotNav.selectOnRight = plating.Count > 1 ? ReturnButtonForPresenter(plating[1]) : ReturnButtonForPresenter(scout[0]);
                }
                else
                {
                    slotNav.selectOnLeft = plating[plating.IndexOf(slotPresenter) - 1].Button;
                    if (plating.IndexOf(slotPresenter) == plating.Count - 1)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(scout[0]);
                    }
                    else if (plating.Count > plating.IndexOf(slotPresenter) + 1)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(plating[plating.IndexOf(slotPresenter) + 1]);
                    }
                }

                if (slotQualityButton != null)
                {
                    slotQualityButton.navigation = slotNav;
                }

                slotNav.selectOnDown = _firstProspect;
                slotPresenter.Button.navigation = slotNav;

            }

            // Aux slots form a row. The first aux slot goes right to aux[1], else bridge[0], else
            // plating[0], else scout[0]. The last one, when there are several, goes right to
            // plating[0], else bridge[0], else scout[0].
            foreach (IEquipmentSlotPresenter slotPresenter in aux)
            {
                //slots normally, no equipment loaded in
                Navigation slotNav = slotPresenter.Button.navigation;
                Button slotQualityButton = slotPresenter.QualityContainer.GetComponentInChildren<Button>();
                slotNav.mode = Navigation.Mode.Explicit;

                if (aux.IndexOf(slotPresenter) == 0)
                {
                    if (aux.Count > 1)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(aux[1]);
                    }
                    else if (bridge.Count > 0)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(bridge[0]);
                    }
                    else if (plating.Count > 0)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(plating[0]);
                    }
                    else
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(scout[0]);
                    }
                }
                else
                {
                    slotNav.selectOnLeft = ReturnButtonForPresenter(aux[aux.IndexOf(slotPresenter) - 1]);
                    if (aux.IndexOf(slotPresenter) == aux.Count-1)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(plating.Count > 0 ? plating[0] : bridge.Count > 0 ? bridge[0] : scout[0]);
                    }
                    else if (aux.Count > aux.IndexOf(slotPresenter) + 1)
                    {
                        slotNav.selectOnRight = ReturnButtonForPresenter(aux[aux.IndexOf(slotPresenter)+1]);
                    }
                }

                // Up goes to the first bridge slot when one exists. Down goes to the first plating
                // slot, or to the first prospect when there is none.
                if (bridge.Count >= 1)
                {
                    slotNav.selectOnUp = ReturnButtonForPresenter(bridge[0]);
                }

                if (plating.Count >= 1)
                {
                    slotNav.selectOnDown = ReturnButtonForPresenter(plating[0]);
                }

                if (plating.Count <= 0)
                {
                    slotNav.selectOnDown = _firstProspect;
                }

                if (slotQualityButton != null)
                {
                    slotQualityButton.navigation = slotNav;
                }
                slotPresenter.Button.navigation = slotNav;
            }
            
            // Completes the vertical path upward from the jettison button to the prospect row.
            Navigation jetNav = _jettisonButton.navigation;
            jetNav.selectOnUp = _firstProspect;
            _jettisonButton.navigation = jetNav;
        }

        private void StoreIndexButton(GameObject indexBtn)
        {
           _indexBtn = indexBtn;
        }

        /// <summary>
        /// Prefers the button inside the quality container, which holds an equipped item's button
        /// when one is present, and otherwise falls back to the slot's own button.
        /// </summary>
        private Button ReturnButtonForPresenter(IEquipmentSlotPresenter slotPres)
        {
            return slotPres.QualityContainer.GetComponentInChildren<Button>() ?? slotPres.Button;
        }

        /// <summary>
        /// On the first click, every slot that can take the item (per EquipmentHelper.CanEquip, or
        /// by the scoutHack rule) is highlighted and made to equip the item when clicked; every
        /// other slot is made non-interactable. A second click while already listening calls
        /// RedrawHold, which rebuilds the slots without highlights and clears the flag.
        /// </summary>
        private void ListenForSlot(IEquipmentPresenter equipmentPres)
        {
            if (_listeningForSlot)
            {
                RedrawHold();
                return;
            }
            
            _listeningForSlot = true;
            foreach (IEquipmentSlotPresenter slotPres in _slots)
            {
                // scoutHack lets an item whose AssignToSlot is the Scout quality go into a
                // Scout-category slot even when CanEquip rejects its category.
                bool scoutHack = equipmentPres.Equipment.AssociatedQuality.AssignToSlot == _wellKnownQualityProvider.Scout() &&
                    slotPres.Slot.Category == global::Priderel.Interfaces.Enums.Category.Scout;

                if (EquipmentHelper.CanEquip(slotPres.Slot, equipmentPres.Equipment.AssociatedQuality.Category) || scoutHack)
                {
                    slotPres.Highlight();
                    slotPres.SetOnClick(() =>
                    {
                        EquipItem(slotPres, equipmentPres);
                    });
                } else
                {
                    slotPres.Interactable(false);
                }
            }
        }

        /// <summary>
        /// Acts only while the bank interface is open. It adds one to the banked count of the
        /// quality (inserting it at 1 if absent), removes one from the character, and then redraws
        /// both the hold and the bank.
        /// </summary>
        private void ListenForBankTransfer(global::Priderel.Core.Quality item)
        {
            if (!_gameState.BankInterfaceOpen)
            {
                return;
            }
            
            if (_characterService.CurrentCharacter.BankedItems.ContainsKey(item))
            {
                _characterService.CurrentCharacter.BankedItems[item]++;
            }
            else
            {
                _characterService.CurrentCharacter.BankedItems.Add(item, 1);
            }
            _characterService.CurrentCharacter.AcquireQuality(item, -1);

            RedrawHold();
            _bankService.RedrawBank();
        }

        /// <summary>
        /// On success, the redraw also ends slot listening, and the equip sound plays. On failure
        /// there is no redraw, so highlights stay and _listeningForSlot stays true; the warning
        /// alert appears only when the gamepad is inactive.
        /// </summary>
        private void EquipItem(IEquipmentSlotPresenter slotPresenter, IEquipmentPresenter equipmentPresenter)
        {
            global::Priderel.Core.Result.Result result =_equipmentService.TryEquip(slotPresenter.Slot, equipmentPresenter.Equipment);
            if (result.IsSuccess)
            {
                RedrawHold();
                _sfxService.Play(_sfxService.SFXList.Equip);
            }
            else
            {
                if (!_gameState.GamepadActive.Value)
                {
                    Alerter.Basic("Warning!", result.Message);
                }
            }
        }

        /// <summary>
        /// Mirrors EquipItem for removal. A successful unequip redraws and plays the unequip sound,
        /// and a failure raises an alert only when the gamepad is inactive.
        /// </summary>
        private void UnequipItem(IEquipmentSlotPresenter slotPresenter)
        {
            global::Priderel.Core.Result.Result result = _equipmentService.TryUnequip(slotPresenter.Slot);
            if (result.IsSuccess)
            {
                RedrawHold();
                _sfxService.Play(_sfxService.SFXList.Unequip);
            }
            else
            {
                if (!_gameState.GamepadActive.Value)
                {
                    Alerter.Basic("Warning!", result.Message);
                }
            }
        }

        /// <summary>
        /// When not docked, the item is unequipped at once. When docked, removing plating or
        /// auxiliary equipment first asks for confirmation if current hull or crew exceeds what the
        /// reduced maximum would allow. For example, MaxHull 20 with a plating enhancement of 5 and
        /// Hull 18 prompts, because 18 &gt; 15, while Hull 15 unequips directly.
        /// </summary>
        private void ProcessUnequip(IEquipmentSlotPresenter slotPresenter)
        {
            if (_gameState.IsDocked.Value)
            {
                if (slotPresenter.Slot.EquippedItem.AssociatedQuality.Category ==
                    global::Priderel.Interfaces.Enums.Category.Plating)
                {
                    // Stays 0 when the item has no MaxHull enhancement, so the check compares
                    // against the full maximum.
                    int hullFromEnhance = 0;
                    QEnhancement enhancement =
                        slotPresenter.Slot.EquippedItem.AssociatedQuality.Enhancements.FirstOrDefault(x =>
                            x.AssociatedQuality == _wellKnownQualityProvider.MaxHull());

                    if (enhancement != null)
                    {
                        hullFromEnhance = enhancement.Level;
                    }

                    int currentHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
                    if (currentHull > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()) - hullFromEnhance)
                    {
                        // Stored before the dialog opens, since SetHull runs later as the confirm
                        // callback. The other button is given no callback, so choosing it leaves
                        // the item equipped.
                        _itemToUnequip = slotPresenter;
                        Alerter.WithTwoButtonsNoFade("You will lose Hull", "Removing this piece of equipment will reduce your Hull. Are you sure you want unequip this item?", "是", SetHull, "否");
                        return;
                    }
                }

                if (slotPresenter.Slot.EquippedItem.AssociatedQuality.Category ==
                    global::Priderel.Interfaces.Enums.Category.Auxiliary)
                {
                    int crewFromEnhance = 0;
                    QEnhancement enhancement =
    slotPresenter.Slot.EquippedItem.AssociatedQuality.Enhancements.FirstOrDefault(x =>
        x.AssociatedQuality == _wellKnownQualityProvider.Quarters());

                    if (enhancement != null)
                    {
                        crewFromEnhance = enhancement.Level;
                    }

                    // Crew is compared against Quarters minus this item's Quarters enhancement,
                    // just as hull is compared against MaxHull.
                    int currentCrew = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
                    if (currentCrew > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()) - crewFromEnhance)
                    {
                        _itemToUnequip = slotPresenter;
                        Alerter.WithTwoButtonsNoFade("You will lose Crew", "Removing this piece of equipment will reduce your Crew. Are you sure you want unequip this item?", "是", SetCrew, "否");
                        return;
                    }
                }
            }
            UnequipItem(slotPresenter);
        }

        /// <summary>
        /// Runs after confirmation. It lowers Hull to MaxHull minus the item's MaxHull enhancement,
        /// then unequips; for example, 20 − 5 sets Hull to 15. With no enhancement, Hull is left as
        /// it is.
        /// </summary>
        private void SetHull()
        {
            QEnhancement enhancement =
                _itemToUnequip.Slot.EquippedItem.AssociatedQuality.Enhancements.FirstOrDefault(x =>
                    x.AssociatedQuality == _wellKnownQualityProvider.MaxHull());


            int newHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
            if (enhancement != null)
            {
                newHull -= enhancement.Level;
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), newHull);
            }

            ConfirmedUnequip();
        }

        /// <summary>
        /// Runs after confirmation. It sets Crew to Quarters minus the item's Quarters enhancement,
        /// then unequips; Crew is untouched when the item has no Quarters enhancement.
        /// </summary>
        private void SetCrew()
        {
            QEnhancement enhancement =
                _itemToUnequip.Slot.EquippedItem.AssociatedQuality.Enhancements.FirstOrDefault(x =>
                    x.AssociatedQuality == _wellKnownQualityProvider.Quarters());


            int newCrew = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());
            if (enhancement != null)
            {
                newCrew -= enhancement.Level;
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), newCrew);
            }

            ConfirmedUnequip();
        }

        private void ConfirmedUnequip()
        {
            UnequipItem(_itemToUnequip);
        }

        /// <summary>
        /// Creates the item presenter inside the slot's quality container, which is where
        /// ReturnButtonForPresenter finds its button, and routes clicks to ProcessUnequip together
        /// with an unequip hint string.
        /// </summary>
        private void AddEquipmentToSlot(IEquipmentSlotPresenter slotPresenter, IEquipment equipment, bool ineligibleItemOfEquipment)
        {
            IEquipmentPresenter presenter = _equipmentPresenterFactory.Create(slotPresenter.QualityContainer, string.Empty);
            presenter.Init(equipment, _characterService.GetQuality(equipment.AssociatedQuality), ineligibleItemOfEquipment);
            presenter.SetButton(() => { ProcessUnequip(slotPresenter); }, "\n\n<b><i>Click to unequip this item</i></b>");
        }

        /// <summary>
        /// Returns a new list built from the equipment service's unslotted items for the current
        /// character.
        /// </summary>
        public IList<IEquipment> ReturnUnslottedEquipment()
        {
            return _equipmentService.GetUnslottedEquipment(_characterService.CurrentCharacter).ToList();
        }

        /// <summary>
        /// Fills the hold in three passes: unslotted equipment, then goods repeated once per unit
        /// of level, then empty slots up to maxHold. For example, maxHold 10 with 2 equipment items
        /// and goods at level 3 gives 5 filled and 5 empty. When the filled count reaches or
        /// exceeds maxHold, no empty slots are added.
        /// </summary>
        private void DisplayHoldSlots(int maxHold)
        {
            // The new equipment presenters carry fresh click handlers, so any earlier slot
            // listening no longer applies.
            _listeningForSlot = false;
            List<PossessionPresentation> goods = _characterService.GetPossessionsForCategories(global::Priderel.Interfaces.Enums.Category.Goods);
            IEnumerable<IEquipment> equipment = _equipmentService.GetUnslottedEquipment(_characterService.CurrentCharacter);

            int countHold = 0;
            bool first = true;
            int currentIndex = 0;
            _lastEquipmentItem = null;

            foreach (IEquipment equip in equipment)
            {
                ISlotPresenter slot = _slotFactory.Create(_holdPresenter.GetHoldContainer(), string.Empty); 
                IEquipmentPresenter presenter = _equipmentPresenterFactory.Create(slot.QualityContainer, string.Empty);
                presenter.Init(equip, _characterService.GetQuality(equip.AssociatedQuality), false);
                presenter.SetButton(() => { ListenForSlot(presenter); }, "\n\n<b><i>Click to equip this item</i></b>");
                _holdSlots.Add(slot);
                _holdSlots.Add(presenter);
                countHold++;
                
                // The sequence is counted again on every iteration. With 3 items, indices run 0 to
                // 2 and lastItem is true only at index 2, or at once when there is a single item.
                int countList = equipment.Count();
                bool lastItem = (countList == 1 || countList-1 == currentIndex);
                ExplicitSlotItemNavigation(first, presenter, lastItem);
                first = false;
                currentIndex++;

            }

            // The goods chain starts over, so its first item links left to _lastEquipmentItem
            // rather than to _previousButton.
            _previousButton = null;
            first = true;
            
            foreach (PossessionPresentation possession in goods)
            {
                for (int i = 0; i < possession.Level; i++)
                {
                    ISlotPresenter slot = _slotFactory.Create(_holdPresenter.GetHoldContainer(), string.Empty);
                    IThingPossessionPresenter thingPossession = _holdItemFactory.Create(slot.QualityContainer, string.Empty);
                    thingPossession.Init(possession, true, false);
                    _holdSlots.Add(slot);
                    _holdSlots.Add(thingPossession);
                    countHold++;
                    ExplicitHoldItemNavigation(first, thingPossession);
                    first = false;
                }
            }

            int finalSlotCount = maxHold - countHold;

            if (finalSlotCount > 0)
            {
                for (int i = 0; i < finalSlotCount; i++)
                {
                    ISlotPresenter slot = _slotFactory.Create(_holdPresenter.GetHoldContainer(), string.Empty);   
                    _holdSlots.Add(slot);
                }
            }
            
            // Selects the content presenter of the first filled slot, relying on the
            // slot-then-content order of _holdSlots.
            _runtimeInputHandler.SetFirstSelected(_holdSlots[1].Trans.gameObject);
        }

        /// <summary>
        /// Chains goods items left and right in a row, with up going to the jettison button. The
        /// first goods item links left to the last equipment item, when there is one, and becomes
        /// the jettison button's down target, replacing any target set by the equipment run.
        /// </summary>
        private void ExplicitHoldItemNavigation(bool first, IThingPossessionPresenter p)
        {
            Navigation thingNav = p.Button.navigation;
            thingNav.mode = Navigation.Mode.Explicit;
            thingNav.selectOnRight = null;
            thingNav.selectOnLeft = null;
            thingNav.selectOnDown = null;
            thingNav.selectOnUp = _jettisonButton;
            
            // For later items, the previous button gets its right link pointing here, and this
            // item's left link points back to it.
            if (!first && _previousButton != null)
            {
                thingNav.selectOnLeft = _previousButton;
                p.Button.navigation = thingNav;
                Navigation prevNav = _previousButton.navigation;
                prevNav.selectOnRight = p.Button;
                _previousButton.navigation = prevNav;
                
            }
            else
            {
                if (_lastEquipmentItem != null)
                {
                    Navigation last = _lastEquipmentItem.navigation;
                    last.selectOnRight = p.Button;
                    _lastEquipmentItem.navigation = last;
                    thingNav.selectOnLeft = _lastEquipmentItem;
                }
                p.Button.navigation = thingNav;
                
                Navigation jetNav = _jettisonButton.navigation;
                jetNav.selectOnDown = p.Button;
                _jettisonButton.navigation = jetNav;
            }

            _previousButton = p.Button;
        }

        /// <summary>
        /// Same row chaining for unslotted equipment, except the first item has no left link. The
        /// item flagged lastItem is stored so the goods run can continue from it.
        /// </summary>
        private void ExplicitSlotItemNavigation(bool first, IEquipmentPresenter e, bool lastItem)
        {
            Navigation thingNav = e.Button.navigation;
            thingNav.mode = Navigation.Mode.Explicit;
            thingNav.selectOnRight = null;
            thingNav.selectOnLeft = null;
            thingNav.selectOnDown = null;
            thingNav.selectOnUp = _jettisonButton;
            
            if (!first && _previousButton != null)
            {
                thingNav.selectOnLeft = _previousButton;
                e.Button.navigation = thingNav;
                Navigation prevNav = _previousButton.navigation;
                prevNav.selectOnRight = e.Button;
                _previousButton.navigation = prevNav;
            }
            else
            {
                e.Button.navigation = thingNav;
            
                Navigation jetNav = _jettisonButton.navigation;
                jetNav.selectOnDown = e.Button;
                _jettisonButton.navigation = jetNav;
            }

            if (lastItem)
            {
                _lastEquipmentItem = e.Button;
            }

            _previousButton = e.Button;
        }

        /// <summary>
        /// Puts the jettison button into explicit mode with every direction cleared; the later
        /// passes fill in its up and down links.
        /// </summary>
        private void SetupJettisonButton()
        {
            Navigation jetNav = _jettisonButton.navigation;
            jetNav.mode = Navigation.Mode.Explicit;
            jetNav.selectOnRight = null;
            jetNav.selectOnLeft = null;
            jetNav.selectOnDown = null;
            jetNav.selectOnUp = null;
            _jettisonButton.navigation = jetNav;
        }

        /// <summary>
        /// Shows each accepted prospect with demand left, then fills the remaining allowance with
        /// empty slots; for example, 4 allowed and 1 active gives 1 filled and 3 empty. Only filled
        /// slots are initialised with RemoveProspect. It then links the first four prospects left
        /// and right, each one going down to jettison.
        /// </summary>
        private void DisplayProspects()
        {
            _firstProspect = null;
            Button previous = null;
            // When the active count exceeds ProspectsAllowed, addCount is negative and the filler
            // loop does not run.
            int addCount = _configuration.ProspectsAllowed
                                       - _characterService.CurrentCharacter.PlayerProspects.Count(
                                           x => x.Accepted && x.DemandLeft > 0);

            foreach (ProspectDataModel prospect in _characterService.CurrentCharacter.PlayerProspects.Where(x => x.Accepted && x.DemandLeft > 0))
            {
                IProspectSlotPresenter prSp = _prospectSlotFactory.Create(_holdPresenter.GetProspectContainer(), string.Empty);
                prSp.Init(prospect.Prospect, RemoveProspect, prospect.DemandLeft);
                _prospects.Add(prSp);

                if (_firstProspect == null)
                {
                    _firstProspect = prSp.Button;
                }
            }

            for (int i = 0; i < addCount; i++)
            {
                IProspectSlotPresenter prSp = _prospectSlotFactory.Create(_holdPresenter.GetProspectContainer(), string.Empty);
                _prospects.Add(prSp);
            }

            foreach (IProspectSlotPresenter spresenter in _prospects)
            {
                int index = _prospects.IndexOf(spresenter);
                // Prospect 0 gets its links only when prospect 1 exists; a single prospect keeps
                // its existing navigation.
                if(index == 0)
                {
                    _firstProspect = spresenter.Button;
                }
                
                if (index == 1)
                {
                    Navigation nav0 = _firstProspect.navigation;
                    nav0.mode = Navigation.Mode.Explicit;
                    nav0.selectOnDown = _jettisonButton;
                    nav0.selectOnRight = spresenter.Button;
                    _firstProspect.navigation = nav0;

                    Navigation nav1 = spresenter.Button.navigation;
                    nav1.mode = Navigation.Mode.Explicit;
                    nav1.selectOnLeft = _firstProspect;
                    nav1.selectOnDown = _jettisonButton;
                    spresenter.Button.navigation = nav1;

                    previous = spresenter.Button;
                }
                // Indexes 2 and 3 extend the chain from the previous button. Prospects beyond
                // index 3 receive no explicit links.
                if (index == 2)
                {
                    Navigation nav0 = previous.navigation;
                    nav0.selectOnRight = spresenter.Button;
                    previous.navigation = nav0;

                    Navigation nav1 = spresenter.Button.navigation;
                    nav1.mode = Navigation.Mode.Explicit;
                    nav1.selectOnLeft = previous;
                    nav1.selectOnDown = _jettisonButton;
                    spresenter.Button.navigation = nav1;

                    previous = spresenter.Button;
                }
                if (index == 3)
                {
                    Navigation nav0 = previous.navigation;
                    nav0.selectOnRight = spresenter.Button;
                    previous.navigation = nav0;

                    Navigation nav1 = spresenter.Button.navigation;
                    nav1.mode = Navigation.Mode.Explicit;
                    nav1.selectOnLeft = previous;
                    nav1.selectOnDown = _jettisonButton;
                    spresenter.Button.navigation = nav1;

                    previous = spresenter.Button;
                }
            }
        }

        /// <summary>
        /// Callback passed to filled prospect slots. It abandons the prospect, saves when docked
        /// (passing the major-dock flag), and hands the first prospect's object to the hold
        /// presenter for later selection.
        /// </summary>
        private void RemoveProspect(global::Priderel.Core.Prospect prospect)
        {
            _prospectsAndBargainsService.AbandonProspect(prospect);
            if (_gameState.IsDocked.Value)
            {
                _characterService.Save(_gameState.IsMajorDock);
            }

            if (_holdPresenter != null && _firstProspect != null)
            {
                _holdPresenter.StoreProspectToSelectGameObj(_firstProspect.gameObject);
            }
        }

        /// <summary>
        /// Destroys the panel, hold presenter and diagram and clears the item lists. The game is
        /// unpaused only when Director reports no other open panels, and the selection returns to
        /// the object stored when the hold opened.
        /// </summary>
        private void Hide()
        {
            _recommendedPosition = null;
            // The Director panel is cleared only when the scroll panel does not report itself as
            // null; the Destroy calls that follow run either way.
            if (!_scrollPanel.Equals(null))
            {
                Director.ClearPanel(_scrollPanel.CurrentLocation);
            }
            _scrollPanel.Destroy();
            _holdPresenter.Destroy();
            _prospects.Clear();
            _holdSlots.Clear();
            _locoPresenter.Destroy();
            _currentlyOpen = false;
            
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

        /// <summary>
        /// Does nothing while the jettison modal is already open; otherwise it passes the current
        /// maximum and occupied hold levels.
        /// </summary>
        private void OpenJettison()
        {
            if (!_gameState.InJettisonModal.Value)
            {
                _jettisonController.OpenJettison(
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
            }
        }
        
        /// <summary>
        /// Public refresh for outside callers. It first resets stale open state, then redraws only
        /// while the hold is shown.
        /// </summary>
        public void RedrawHoldIfOpen()
        {
            PresenterNullCheck();
            
            if (_currentlyOpen)
            {
                RedrawHold();
            }
        }
    }
}
