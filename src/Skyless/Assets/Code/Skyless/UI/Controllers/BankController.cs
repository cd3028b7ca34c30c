/*
 * Builds and removes the bank screen, which shows the character's hold beside the banked items and
 * moves one unit at a time between them. Toggle picks Show or Hide from the game state's open
 * flag. Show creates the bank presenter, and RedrawBank then destroys every old slot, lays out
 * hold slots and bank slots, and wires gamepad navigation between the two rows. Clicking a hold
 * item runs BankTransfer and clicking a banked item runs RemoveItem; both change the character's
 * BankedItems dictionary and qualities, then redraw. The selectable lists are rebuilt on every
 * redraw and decide which button gets focus first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Bank;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class BankController : Controller, IBankController
    {
        private readonly IPresenterFactory<IBankPresenter> _bankFactory;
        private IPresenterFactory<IThingPossessionPresenter> _bankItemFactory;
        private readonly IPresenterFactory<ISlotPresenter> _slotFactory;
        private readonly IPresenterFactory<IEquipmentPresenter> _equipmentPresenterFactory;
        private IPresenterFactory<IThingPossessionPresenter> _holdItemFactory;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ISFXService _sfxService;
        private readonly IBankService _bankService;
        private readonly IUIRedrawService _redrawService;
        private readonly IJettisonController _jettisonController;
        private readonly IEquipmentService _equipmentService;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IQualityRepository _qualityRepository;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private IBankPresenter _bankPresenter;
        /// <summary>
        /// Every presenter created for the bank row: each item adds its slot plus its item
        /// presenter, followed by one trailing empty slot. They are kept so that RedrawBank can
        /// destroy them before building new ones.
        /// </summary>
        private List<IPresenter> _bankSlots = new List<IPresenter>();
        /// <summary>
        /// Every presenter created for the hold row: slot and item pairs plus the empty slots that
        /// fill up to max hold. RedrawBank destroys them before it rebuilds.
        /// </summary>
        private List<IPresenter> _holdSlots = new List<IPresenter>();
        /// <summary>
        /// Item presenters only, without their slots, kept per row so that navigation can be wired
        /// and first focus can be chosen. Unslotted equipment is kept apart from goods because
        /// equipment is laid out first and gets focus first.
        /// </summary>
        private List<IEquipmentPresenter> _holdEquipmentSelectables = new List<IEquipmentPresenter>();
        private List<IThingPossessionPresenter> _holdSelectables = new List<IThingPossessionPresenter>();
        private List<IThingPossessionPresenter> _bankSelectables = new List<IThingPossessionPresenter>();
        /// <summary>
        /// Mirrors whether this controller's screen is showing. RedrawBankIfOpen reads this field,
        /// while Toggle and BankTransfer read the game state's flag instead.
        /// </summary>
        private bool _isOpen;
        private IArtPanelPresenter _artPanel;
        /// <summary>
        /// Button that receives focus again after Hide, so gamepad focus returns to whatever opened
        /// the bank.
        /// </summary>
        private GameObject _selectBankIndexButton;

        public BankController(IPresenterFactory<IBankPresenter> bankFactory,
            IPresenterFactory<IThingPossessionPresenter> bankItemFactory, IPresenterFactory<ISlotPresenter> slotFactory,
            IPresenterFactory<IEquipmentPresenter> equipmentPresenterFactory,
            IPresenterFactory<IThingPossessionPresenter> holdItemFactory, IGameState gameState,
            ICharacterService characterService, IWellKnownQualityProvider wellKnownQualityProvider,
            IBankService bankService, IStoryFormatter storyFormatter, ISFXService sfxService,
            IUIRedrawService redrawService, IJettisonController jettisonController,
            IEquipmentService equipmentService, IQualityRepository qualityRepository,
            IRuntimeInputHandler runtimeInputHandler, IGamepadNavService gamepadNavService)
        {
            _bankFactory = bankFactory;
            _bankItemFactory = bankItemFactory;
            _slotFactory = slotFactory;
            _equipmentPresenterFactory = equipmentPresenterFactory;
            _holdItemFactory = holdItemFactory;
            _gameState = gameState;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _bankService = bankService;
            _storyFormatter = storyFormatter;
            _sfxService = sfxService;
            _redrawService = redrawService;
            _jettisonController = jettisonController;
            _equipmentService = equipmentService;
            _qualityRepository = qualityRepository;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            // Registers with both services so that hold changes made elsewhere can reach this
            // controller's redraw methods.
            _bankService.StoreBankController(this);
            _redrawService.AssignBankController(this);
            _isOpen = false;
        }

        /// <summary>
        /// Re-registers first so that the bank service always points at the instance being toggled.
        /// </summary>
        public void Toggle()
        {
            _bankService.StoreBankController(this);
            if (_gameState.BankInterfaceOpen)
            {
                _isOpen = false;
                Hide();
            }
            else
            {
                _isOpen = true;
                Show();
            }
        }

        private void Show()
        {
            // The lists are replaced, not cleared, so that nothing from a previous session is left
            // in them before RedrawBank fills them.
            _holdSelectables = new List<IThingPossessionPresenter>();
            _bankSelectables = new List<IThingPossessionPresenter>();
            _holdEquipmentSelectables = new List<IEquipmentPresenter>();
            Director.ClearPanel(PanelOrder.Primary);
            _redrawService.PortIndexOpened(false, false, false, true, false);
            _bankPresenter = _bankFactory.Create(Director.PrimaryPanel);
            _bankPresenter.SetToggleFunctions(Show, Hide);
            Director.SetPanels(_bankPresenter);
            // The extra hint is added only while nothing is banked; once one item is stored, later
            // opens show only the base text.
            var disclaimer = "Hallidges prides itself on constancy, discretion, and lavishly obsequious service. " +
                             "Items stored here can be withdrawn at any major port. " +
                             "\n \n";
            if (_characterService.CurrentCharacter.BankedItems.Count <= 0)
            {
                disclaimer += "<descriptive>Click on items in your hold to transfer them to the bank.</descriptive>";
            }
            _bankPresenter.Initialise("Hallidges Bank", disclaimer);
            _bankPresenter.CloseButton.SetOnClick(Hide);
            // Has to run after Initialise because RedrawBank writes into the presenter's hold and
            // bank containers.
            RedrawBank();
            // BankTransfer ignores clicks until this flag is true, so it is set before any
            // transfer can count.
            _gameState.BankInterfaceOpen = true;
            // Forces the notify so that listeners run even when the game was already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _bankPresenter.JettisonButton.SetOnClick(OpenJettison);
            _runtimeInputHandler.SetBackAction(Hide);
            DetermineFirstSelectable(true);
        }

        /// <summary>
        /// Gives focus to the first button found in a fixed order and falls back to the jettison
        /// button when both rows are empty. With hold priority the order is equipment, goods, bank;
        /// without it the bank comes first. For example, with no equipment, three goods and two
        /// banked items, true focuses the first good and false focuses the first banked item.
        /// </summary>
        private void DetermineFirstSelectable(bool prioritiseHoldItems)
        {
            if (prioritiseHoldItems)
            {
                if (_holdEquipmentSelectables.Count > 0)
                {
                    _runtimeInputHandler.SetFirstSelected(_holdEquipmentSelectables[0].Button.gameObject);
                    return;
                }

                if (_holdSelectables.Count > 0)
                {
                    _runtimeInputHandler.SetFirstSelected(_holdSelectables[0].Button.gameObject);
                    return;
                }

                if (_bankSelectables.Count > 0)
                {
                    _runtimeInputHandler.SetFirstSelected(_bankSelectables[0].Button.gameObject);
                    return;
                }

                _runtimeInputHandler.SetFirstSelected(_bankPresenter.JettisonButton.gameObject);
            }
            else
            {
                if (_bankSelectables.Count > 0)
                {
                    _runtimeInputHandler.SetFirstSelected(_bankSelectables[0].Button.gameObject);
                    return;
                }

                if (_holdEquipmentSelectables.Count > 0)
                {
                    _runtimeInputHandler.SetFirstSelected(_holdEquipmentSelectables[0].Button.gameObject);
                    return;
                }

                if (_holdSelectables.Count > 0)
                {
                    _runtimeInputHandler.SetFirstSelected(_holdSelectables[0].Button.gameObject);
                    return;
                }

                _runtimeInputHandler.SetFirstSelected(_bankPresenter.JettisonButton.gameObject);
            }
        }

        /// <summary>
        /// Closes the screen from the close button, the back action or the presenter's toggle. It
        /// clears the slot lists without destroying each entry, because destroying the bank
        /// presenter takes its children with it.
        /// </summary>
        private void Hide()
        {
            Director.ClearPanel(_bankPresenter.CurrentLocation);
            _bankPresenter.Destroy();
            _holdSlots.Clear();
            _bankSlots.Clear();
            _gameState.BankInterfaceOpen = false;
            _isOpen = false;
            // The game is unpaused only when no other panel is still showing, so a panel below the
            // bank keeps the game paused.
            if (Director.PanelsEmpty())
                _gameState.GamePaused.SetValueAndForceNotify(false);
            if (_selectBankIndexButton != null)
            {
                _runtimeInputHandler.SetFirstSelected(_selectBankIndexButton);
            }
        }

        /// <summary>
        /// Removes the bank screen when the player switches to another index. The game state flag
        /// is reset so that a later Toggle opens the bank again, but the panels and the pause state
        /// are left alone.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (!_gameState.BankInterfaceOpen)
                return;
            _bankPresenter.Destroy();
            _bankSlots.Clear();
            _gameState.BankInterfaceOpen = false;
            _isOpen = false;
        }

        public void StoreBankIndexButton(GameObject bankButton)
        {
            _selectBankIndexButton = bankButton;
        }
        
        public void RedrawBankIfOpen()
        {
            if (_isOpen)
                RedrawBank();
        }

        /// <summary>
        /// Rebuilds both rows from the character's current state, and is safe to call repeatedly.
        /// The order matters: old presenters are destroyed first, the hold is drawn before the
        /// bank, and navigation is mapped last because it needs both selectable lists filled.
        /// </summary>
        public void RedrawBank()
        {
            _holdSelectables = new List<IThingPossessionPresenter>();
            _bankSelectables = new List<IThingPossessionPresenter>();
            
            _holdEquipmentSelectables = new List<IEquipmentPresenter>();
            _bankSlots.ForEach(x =>
                {
                    x.Destroy();
                }
            );
            _bankSlots.Clear();
                
            // The effective max hold sets both the capacity label and the number of empty hold
            // slots drawn.
            var maxHold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            _bankPresenter.SetOccupiedHold(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()), maxHold);
                
            _holdSlots.ForEach(x =>
                {
                    x.Destroy();
                }
            );
            _holdSlots.Clear();
            
            DisplayHoldSlots(maxHold);
            
            DisplayBankSlots(maxHold);
            
            MapHoldToBankItems();
        }

        /// <summary>
        /// Unslotted equipment is drawn first, one slot each, followed by one slot per unit of each
        /// Goods possession. A good at level 3 therefore gives three separate buttons, and each
        /// click banks one unit. Within the row, each button after the first is linked horizontally
        /// to the one before it.
        /// </summary>
        private void DisplayHoldSlots(int maxHold)
        {
            // get goods from hold
            var holdGoodsToPresent = _characterService.GetPossessionsForCategories(Category.Goods);
            var holdEquipmentToPresent = _equipmentService.GetUnslottedEquipment(_characterService.CurrentCharacter);
            var holdAmount = 0;
            var isFirstPresenter = true;
            Selectable holdSlotSelectable = null;
            foreach (var equipment in holdEquipmentToPresent)
            {
                var tempChildSlot = _slotFactory.Create(_bankPresenter.GetHoldContainer());
                var holdEquipmentPresenter = _equipmentPresenterFactory.Create(tempChildSlot.QualityContainer);
                holdEquipmentPresenter.Init(equipment, _characterService.GetQuality(equipment.AssociatedQuality), false);
                holdEquipmentPresenter.SetButton(() =>
                {
                    // The loop variable is captured, so each button banks the equipment's own
                    // quality.
                    BankTransfer(equipment.AssociatedQuality);
                });
                _holdSlots.Add(tempChildSlot);
                _holdSlots.Add(holdEquipmentPresenter);
                holdAmount++;
                if (isFirstPresenter)
                {
                    // Navigation is a struct in Unity, so it is read out, changed and written
                    // back; changing the copy alone would have no effect. Explicit mode on the
                    // first button stops automatic navigation from reaching other controls until
                    // MapHoldToBankItems sets its up and down targets.
                    var temp = holdEquipmentPresenter.Button.navigation;
                    temp.mode = Navigation.Mode.Explicit;
                    holdEquipmentPresenter.Button.navigation = temp;
                    isFirstPresenter = false;
                }
                else
                {
                    _runtimeInputHandler.MapHorizontalNavigation(holdSlotSelectable, holdEquipmentPresenter.Button);
                }
                _holdEquipmentSelectables.Add(holdEquipmentPresenter);
                holdSlotSelectable = holdEquipmentPresenter.Button;
            }
            foreach (var possession in holdGoodsToPresent)
            {
                for (var i = 0; i < possession.Level; i++)
                {
                    var tempChildSlot = _slotFactory.Create(_bankPresenter.GetHoldContainer());
                    var presenter = _holdItemFactory.Create(tempChildSlot.QualityContainer);
                    presenter.Init(possession, true, false);
                    presenter.SetButton(() =>
                    {
                        // The quality is looked up from the possession's id when clicked, not when
                        // the button is built.
                        BankTransfer(_qualityRepository.Get(presenter.Possession.QualityId));
                    });
                    _holdSlots.Add(tempChildSlot);
                    _holdSlots.Add(presenter);
                    holdAmount++;
                    if (isFirstPresenter)
                    {
                        var temp = presenter.Button.navigation;
                        temp.mode = Navigation.Mode.Explicit;
                        presenter.Button.navigation = temp;
                        isFirstPresenter = false;
                    }
                    else
                    {
                        _runtimeInputHandler.MapHorizontalNavigation(holdSlotSelectable, presenter.Button);
                    }
                    _holdSelectables.Add(presenter);
                    holdSlotSelectable = presenter.Button;
                }
            }
            
            // Fills the rest of the hold with empty slots. For example, max hold 10 with 2
            // equipment and goods at level 3 gives holdAmount 5, so 5 empty slots are drawn. If
            // the hold is over capacity the result is negative, and no empty slots are drawn.
            var empty = maxHold - holdAmount;
            if (empty > 0)
            {
                for (var i = 0; i < empty; i++)
                {
                    var tempHoldChildSlot = _slotFactory.Create(_bankPresenter.GetHoldContainer());
                    _holdSlots.Add(tempHoldChildSlot);
                }
            }
        }

        /// <summary>
        /// Moves one unit from the hold into the bank: it adds 1 to the banked count, creating the
        /// entry at 1 if the item is new, then lowers the character's quality by 1. It does nothing
        /// unless the bank screen is flagged open. The UI-wide redraw is expected to rebuild this
        /// screen, and focus returns to the hold row.
        /// </summary>
        private void BankTransfer(Quality item)
        {
            if (!_gameState.BankInterfaceOpen)
                return;
            
            if (_characterService.CurrentCharacter.BankedItems.ContainsKey(item))
            {
                _characterService.CurrentCharacter.BankedItems[item] += 1;
            }
            else
            {
                _characterService.CurrentCharacter.BankedItems.Add(item, 1);
            }

            _characterService.CurrentCharacter.AcquireQuality(item, -1);
            _redrawService.UiRedraw();
            DetermineFirstSelectable(true);
        }

        /// <summary>
        /// Draws one button per banked quality, not one per unit; the stored count becomes the
        /// presentation's level, so five units of one item show as a single button at level 5.
        /// Clicking it withdraws a single unit.
        /// </summary>
        private void DisplayBankSlots(int maxHold)
        {
            // get goods from bank
            var isFirstPresenter = true;
            Selectable bankSlotSelectable = null;
            foreach (var item in _characterService.CurrentCharacter.BankedItems)
            {
                var presentation = new PossessionPresentation(new BaseQPossession()
                {
                    AssociatedQuality = item.Key,
                    Level = item.Value
                }, _characterService.CurrentCharacter, _storyFormatter);
                var tempChildSlot = _slotFactory.Create(_bankPresenter.GetBankContainer());
                var presenter = _bankItemFactory.Create(tempChildSlot.QualityContainer);
                presenter.Init(presentation, false, false);
                presenter.SetButton(() =>
                {
                    RemoveItem(item.Key);
                });
                _bankSlots.Add(tempChildSlot);
                _bankSlots.Add(presenter);
                if (isFirstPresenter)
                {
                    var temp = presenter.Button.navigation;
                    temp.mode = Navigation.Mode.Explicit;
                    presenter.Button.navigation = temp;
                    isFirstPresenter = false;
                }
                else
                {
                    _runtimeInputHandler.MapHorizontalNavigation(bankSlotSelectable, presenter.Button);
                }
                _bankSelectables.Add(presenter);
                bankSlotSelectable = presenter.Button;
            }
            
            // One empty slot is always added after the banked items, so the row is never drawn
            // empty.
            var tempChildSlot2 = _slotFactory.Create(_bankPresenter.GetBankContainer());
            _bankSlots.Add(tempChildSlot2);
        }

        /// <summary>
        /// Wires vertical gamepad navigation between the jettison button, the hold row and the bank
        /// row. Every hold button goes up to jettison and, when the bank has items, down to the
        /// first bank button. Every bank button goes up to the first hold button, equipment before
        /// goods. Jettison goes down to that same first hold button. The back action is set again
        /// so that it still runs Hide after a redraw.
        /// </summary>
        private void MapHoldToBankItems()
        {
            var temp = _bankPresenter.JettisonButton.navigation;
            temp.mode = Navigation.Mode.Explicit;
            _bankPresenter.JettisonButton.navigation = temp;
            foreach (var presenter in _holdEquipmentSelectables)
            {
                var temp2 = presenter.Button.navigation;
                if (_bankSelectables.Count > 0)
                {
                    temp2.selectOnDown = _bankSelectables[0].Button;
                }
                temp2.selectOnUp = _bankPresenter.JettisonButton;
                presenter.Button.navigation = temp2;
            }
            foreach (var presenter in _holdSelectables)
            {
                var temp2 = presenter.Button.navigation;
                if (_bankSelectables.Count > 0)
                {
                    temp2.selectOnDown = _bankSelectables[0].Button;
                }
                temp2.selectOnUp = _bankPresenter.JettisonButton;
                presenter.Button.navigation = temp2;
            }
            // The check guards the index lookups below: at least one hold list is non-empty, so
            // the fallback to goods is valid whenever there is no equipment.
            if (_holdSelectables.Count > 0 || _holdEquipmentSelectables.Count > 0)
            {
                foreach (var presenter in _bankSelectables)
                {
                    var temp2 = presenter.Button.navigation;
                    temp2.selectOnUp = _holdEquipmentSelectables.Count > 0 
                        ? _holdEquipmentSelectables[0].Button
                        : _holdSelectables[0].Button;
                    presenter.Button.navigation = temp2;
                }
            }
            
            var temp3 = _bankPresenter.JettisonButton.navigation;
            if (_holdEquipmentSelectables.Count > 0)
            {
                temp3.selectOnDown = _holdEquipmentSelectables[0].Button;
            }
            else if (_holdSelectables.Count > 0)
            {
                temp3.selectOnDown = _holdSelectables[0].Button;
            }
            
            _bankPresenter.JettisonButton.navigation = temp3;

            DetermineFirstSelectable(true);
            
            _runtimeInputHandler.SetBackAction(Hide);
        }

        /// <summary>
        /// Withdraws one unit: it lowers the banked count and removes the entry once it reaches
        /// zero or below, so the bank row drops the item. The bank service then adds one unit to
        /// the character's hold and redraws the hold if that controller is known. After the
        /// rebuild, focus goes to the bank row first so the player can keep withdrawing.
        /// </summary>
        private void RemoveItem(Quality itemToRemove)
        {
            _characterService.CurrentCharacter.BankedItems[itemToRemove] -= 1;
            if (_characterService.CurrentCharacter.BankedItems[itemToRemove] <= 0)
            {
                _characterService.CurrentCharacter.BankedItems.Remove(itemToRemove);
            }

            _bankService.TransferItemToHold(itemToRemove, _characterService.CurrentCharacter);
            RedrawBank();
            DetermineFirstSelectable(false);
        }

        private void OpenJettison()
        {
            // Returns early if the jettison modal is already open, so it is not opened twice. The
            // modal is given the same effective max and occupied hold levels that this screen
            // shows.
            if (_gameState.InJettisonModal.Value)
                return;
            _jettisonController.OpenJettison(
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), 
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
        }
    }
}
