/*
 * Runs the bazaar screen at a dock. It builds a scroll panel and an artwork panel through the
 * Director. At a major dock it lists unclaimed prospects; elsewhere it lists pending prospects and
 * bargains. Choosing an entry swaps the list for a detail view where the player buys a bargain or
 * sells goods into a prospect. Every content change goes through a SwitchContent coroutine that
 * fades the panel out, runs the content-building delegate while it is invisible, then fades back
 * in. Trades adjust Sovereigns and the traded quality through the character service, then refresh
 * the UI and save the character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.QAssocExtensions;
using Priderel.Presentation.Interfaces;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class BazaarController : Controller, IBazaarController
    {
        private readonly IPresenterFactory<IScrollPanelPresenter> _panelFactory;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IBazaarPresenter> _bazaarFactory;
        private readonly IPresenterFactory<IBazaarHeaderPresenter> _bazaarHeaderFactory;        
        private readonly IPresenterFactory<IBazaarItemPresenter> _bazaarItemFactory;
        private readonly IPresenterFactory<IBazaarAvailabilityPresenter> _availabilityFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _declineButtonPresenterFactory;        
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IPresenterFactory<IStoryletEndPresenter> _storyletEndFactory;
        private readonly IStoryFormatter _formatter;
        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private readonly IConfiguration _config;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IUIRedrawService _redrawService;
        private readonly IPlayerInput _playerInput;
        private readonly IProspectsAndBargainsService _prospectsAndBargainsService;
        /// <summary>
        /// List presenter built by the latest Show. RedrawBazaarIfOpen, BackFromProspectView and
        /// AcceptProspect's return path pass it back into ReturnToBazaar, and trades update its
        /// currency display.
        /// </summary>
        private IBazaarPresenter _bazaarPresenter;
        private IScrollPanelPresenter _bazaarPanel;
        /// <summary>
        /// Item presenters created by Show. ViewBargain and ViewProspectEnd destroy every entry
        /// before they draw a detail view.
        /// </summary>
        private List<IBazaarItemPresenter> _bazaarItems;
        private List<IBazaarHeaderPresenter> _headerItems;
        /// <summary>
        /// Holds the CannotChangeStorylet subscriptions made in CreatePanel. DisposePresenter and
        /// ClearPanel dispose them.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();
        private IBazaarAvailabilityPresenter _availabilityPresenter;
        private IMenuButtonPresenter _declineButton;
        private IMenuButtonPresenter _acceptButton;
        /// <summary>
        /// Set by Show and cleared by Hide and DisposePresenter. Toggle, RedrawBazaarIfOpen and
        /// ProcessIndexSwitching branch on it.
        /// </summary>
        private bool _currentlyOpen;
        private string _bazaarName;
        private string _bazaarCopy;
        /// <summary>
        /// True while a crossfade started by one of the three SwitchContent overloads that take a
        /// presentation object is running. Those overloads ignore calls while it is set. The
        /// matching coroutines clear it when their fade-in ends, and DisposePresenter also clears
        /// it.
        /// </summary>
        private bool _switchingPanels;
        /// <summary>
        /// Port index button that gets the selection back when the bazaar is hidden or torn down.
        /// </summary>
        private GameObject _selectBazaarIndexButton;
        private IArtPanelPresenter _artPanel;
        
        public BazaarController(IPresenterFactory<IScrollPanelPresenter> panelFactory,
            IPresenterFactory<IBazaarPresenter> bazaarFactory,
            IStoryFormatter formatter,
            ICharacterService charService,
            IPresenterFactory<IBazaarItemPresenter> bazaarItemFactory,
            IProspectsAndBargainsService prospectsAndBargainsService,
            IPresenterFactory<IBazaarAvailabilityPresenter> availabilityFactory,
            IPresenterFactory<IMenuButtonPresenter> declineButtonPresenterFactory,            
            IWellKnownQualityProvider wellKnownQualityProvider,
            IGameState gameState,
            IConfiguration config,
            IPresenterFactory<IArtPanelPresenter> artworkFactory,
            IPresenterFactory<IBazaarHeaderPresenter> bazaarHeaderFactory,
            IPresenterFactory<IStoryletEndPresenter> storyletEndFactory,
            IGamepadNavService gamepadNavService,
            IRuntimeInputHandler runtimeInputHandler,
            IUIRedrawService redrawService,
            IPlayerInput playerInput)
        {
            _panelFactory = panelFactory;
            _bazaarFactory = bazaarFactory;
            _bazaarItemFactory = bazaarItemFactory;
            _artworkFactory = artworkFactory;
            _formatter = formatter;
            _prospectsAndBargainsService = prospectsAndBargainsService;
            _characterService = charService;
            _availabilityFactory = availabilityFactory;
            _declineButtonPresenterFactory = declineButtonPresenterFactory;
            _bazaarHeaderFactory = bazaarHeaderFactory;
            _storyletEndFactory = storyletEndFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _config = config;
            _gamepadNavService = gamepadNavService;
            _runtimeInputHandler = runtimeInputHandler;
            _redrawService = redrawService;
            _playerInput = playerInput;
            // Registers this instance so the prospects service can reach it, for example to
            // trigger a redraw after prospect changes elsewhere.
            _prospectsAndBargainsService.StoreBazaarController(this);
            _bazaarItems = new List<IBazaarItemPresenter>();
            _headerItems = new List<IBazaarHeaderPresenter>();
            _switchingPanels = false;
            // Registers with the redraw service as well, which can call back into this controller.
            _redrawService.AssignBazaarController(this);
        }

        /// <summary>
        /// The values are stored here and read on the next Show. An empty title becomes "Bazaar". A
        /// null title is not equal to string.Empty, so it is kept as null.
        /// </summary>
        public void SetBazaarText(string title, string copy)
        {
            _bazaarName = title == string.Empty ? "Bazaar" : title;

            // Empty copy is replaced by a default text chosen by IsMajorDock. Any other copy gets
            // a sentence for that dock type appended. IsMajorDock is read when this method is
            // called, not when the bazaar is shown.
            if (copy == string.Empty)
            {
                _bazaarCopy = _gameState.IsMajorDock
                    ? "Locomotive captains gather at the bazaar to trade goods and information. Here, you can acquire 'prospects': opportunities to sell a good at a distant port for an excellent price. Accept a prospect to claim it. Then source and deliver the goods."
                    : "Locomotive captains gather at the bazaar to trade goods and information. You may find bargains here, or fulfil prospects you have claimed.";
            }
            else
            {
                _bazaarCopy = copy + (_gameState.IsMajorDock
                                  ? " Here, you can acquire 'prospects': opportunities to sell a good at a distant port for an excellent price. Accept a prospect to claim it, source the goods, and deliver them."
                                  : " You may find bargains here, or fulfil prospects you have claimed.");
            }
        }

        /// <summary>
        /// Created on first access. Reading it after ClearPanel or DisposePresenter has nulled the
        /// field builds a whole new panel pair through CreatePanel.
        /// </summary>
        public IScrollPanelPresenter BazaarPanel
        {
            get
            {
                if (_bazaarPanel == null)
                    CreatePanel();
                return _bazaarPanel;
            }
        }

        /// <summary>
        /// CreatePanel also replaces the scroll panel. Reading this after only _artPanel was nulled
        /// therefore swaps out the bazaar panel too.
        /// </summary>
        public IArtPanelPresenter ArtworkPanel
        {
            get
            {
                if (_artPanel == null)
                    CreatePanel();
                return _artPanel;
            }
        }

        /// <summary>
        /// Puts a new scroll panel in the Director's primary slot and the art panel in the
        /// secondary slot, then pauses the game. The two subscriptions keep the close button
        /// disabled exactly while CannotChangeStorylet is true. The null checks cover notifications
        /// that arrive after the panel fields have been cleared.
        /// </summary>
        private void CreatePanel()
        {
            _bazaarPanel = _panelFactory.Create(Director.PrimaryPanel, string.Empty);
            
            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => x).Subscribe(y =>
            {
                if (_bazaarPanel != null)
                    _bazaarPanel.CloseDisabled(true);
            }));
            
            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => x == false).Subscribe(y =>
            {
                if (_bazaarPanel != null)
                    _bazaarPanel.CloseDisabled(false);
            }));

            // _bazaarPanel is already assigned, so this property read does not re-enter
            // CreatePanel.
            BazaarPanel.SetHasSecondary(true);
            
            if (_artPanel == null)
                _artPanel = _artworkFactory.Create(Director.SecondaryPanel, string.Empty);

            // Lets the panel's own toggle open and close the bazaar through Show and Hide.
            BazaarPanel.SetToggleFunctions(Show, Hide);
            // Clicking close tears down the whole bazaar state, not just the panel.
            BazaarPanel.OnCloseClick.Subscribe(x =>
            {
                DisposePresenter();
            });
            
            Director.SetPanels(_bazaarPanel, _artPanel, true);
            // SetValueAndForceNotify raises the notification even when GamePaused is already true,
            // so listeners react on every open.
            _gameState.GamePaused.SetValueAndForceNotify(true);
        }

        /// <summary>
        /// The button is stored in _declineButton so that ReturnToBazaar can destroy it and the
        /// detail views can link gamepad navigation to it. Both the click and the runtime back
        /// action crossfade back to the list.
        /// </summary>
        private void CreateDeclineButton(IBazaarPresenter pres, string buttonText)
        {
            var declineButton = _declineButtonPresenterFactory.Create(pres.DeclineContainer, string.Empty);
            declineButton.WhenClickButton.Subscribe(x =>
            {
                SwitchContent(ReturnToBazaar, pres);
            });
            declineButton.ButtonText = buttonText;
            _declineButton = declineButton;
            _runtimeInputHandler.SetBackAction(BackFromProspectView);
        }

        public void StoreBazaarIndexButton(GameObject bazButton)
        {
            _selectBazaarIndexButton = bazButton;
        }

        /// <summary>
        /// Full teardown. The game is unpaused only when the Director reports no panels left, so
        /// another open panel keeps the pause. _switchingPanels is reset so a teardown during a
        /// fade does not block the next switch.
        /// </summary>
        public void DisposePresenter()
        {
            Director.ClearPanel(PanelOrder.Primary);
            _bazaarPanel = null;
            _artPanel = null;
            _disposables.ForEach(x => { x.Dispose(); });
            if (Director.PanelsEmpty())
                _gameState.GamePaused.SetValueAndForceNotify(false);

            _switchingPanels = false;
            
            if (_selectBazaarIndexButton != null)
                _runtimeInputHandler.SetFirstSelected(_selectBazaarIndexButton);

            _runtimeInputHandler.ClearBackAction();
            _currentlyOpen = false;
        }

        /// <summary>
        /// After the fields are nulled, the BazaarPanel read on the last line goes through
        /// CreatePanel. This method therefore ends with a fresh, empty panel pair, new
        /// subscriptions and the game paused again.
        /// </summary>
        public void ClearPanel()
        {
            Director.ClearPanel(PanelOrder.Primary, false);
            _bazaarPanel = null;
            _artPanel = null;
            _disposables.ForEach(x => { x.Dispose(); });
            BazaarPanel.ClearContents();
        }

        /// <summary>
        /// Re-registers each time so the service refers to the instance the player just opened.
        /// </summary>
        public void Toggle()
        {
            _prospectsAndBargainsService.StoreBazaarController(this);
            
            if (_currentlyOpen)
                Hide();
            else
                Show();
        }

        /// <summary>
        /// Uses the unguarded SwitchContent overload, so the rebuild runs even while another
        /// crossfade is in progress.
        /// </summary>
        public void RedrawBazaarIfOpen()
        {
            if (_currentlyOpen)
            {
                SwitchContent(ReturnToBazaar, _bazaarPresenter);
            }
        }

        /// <summary>
        /// Uses the current area's image at Ambient size as the artwork background.
        /// </summary>
        private void DisplayBazaarArtwork()
        {
            ArtworkPanel.SetBackground(
                ImageHelper.GetIcon(_characterService.CurrentCharacter.CurrentArea.ImageName,
                    IconSize.Ambient));
        }

        /// <summary>
        /// Hides only when a list has been built at least once and the bazaar is currently open.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (_bazaarPresenter != null && _currentlyOpen)
                Hide();
        }

        /// <summary>
        /// The order matters here. ClearPanel rebuilds the panels before the presenter is created
        /// inside BazaarPanel.GetContent(), so the list always lands in the new panel. Across both
        /// branches, lastPres chains vertical gamepad navigation through every created item in
        /// order, and firstSelected records the first item for the initial selection.
        /// </summary>
        private void Show()
        {
            _currentlyOpen = true;
            ClearPanel();
            _redrawService.PortIndexOpened(false, false, false, false, true);
            var presenter = _bazaarFactory.Create(BazaarPanel.GetContent(), string.Empty);
            var description = _bazaarCopy;

            // At a major dock, a note about the limit is appended once accepted prospects reach
            // _config.ProspectsAllowed. For example, with an allowance of 4 and 4 accepted, the
            // note is shown and every listed prospect is locked below.
            if (_gameState.IsMajorDock)
            {
                if (_characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted) >=
                    _config.ProspectsAllowed)
                {
                    description = _bazaarCopy + "\n\n<descriptive>You can only have four Prospects at a time. Complete or abandon one from the Locomotive screen to free up a slot.</descriptive>";
                }
            }
               

            // The Sovereigns level is passed in so the list can show current funds.
            presenter.Initialize(_bazaarName, description,
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
            _bazaarPresenter = presenter;

            IBazaarItemPresenter lastPres = null;
            GameObject firstSelected = null;

            // At any other dock, pending prospects come first. These are accepted prospects with a
            // destination and demand left, whose destination is the setting the character is in
            // now. The query is lazy, so Any and foreach each evaluate it again.
            if (!_gameState.IsMajorDock)
            {
                var pendingProspects = _characterService.CurrentCharacter.PlayerProspects.Where(x =>
                                            x.Accepted &&
                                            x.DestinationSetting != null &&
                                            x.DemandLeft > 0)
                    .Where(x => x.DestinationSetting == _characterService.CurrentCharacter.Setting);

                bool first = true;
                
                // The pending header appears only when at least one such prospect exists.
                if (pendingProspects.Any())
                {
                    var pendingHeader = _bazaarHeaderFactory.Create(presenter.Container, string.Empty);
                    pendingHeader.Initialize("Pending Prospects");
                _headerItems.Add(pendingHeader);
                
                foreach (var pendingProspect in pendingProspects)
                {                                       
                        var itemPresenter = _bazaarItemFactory.Create(presenter.Container, string.Empty);
                        var prospectPres = new ProspectPresentation(pendingProspect.Prospect,
                            _characterService.CurrentCharacter, _formatter, pendingProspect.DemandLeft);
                        
                        // Pending prospects open the sell view through ViewProspectEnd. They have
                        // no accept callback.
                        itemPresenter.Initialize(prospectPres, null, presenter, true, true,
                            () => { SwitchContent(ViewProspectEnd, presenter, prospectPres, false);}, null);
                        _bazaarItems.Add(itemPresenter);
                        
                        // The first item only gets explicit navigation mode with no targets set
                        // here. Each later item is linked to the previous one through
                        // MapVerticalNavigation.
                        if (first)
                        {
                            firstSelected = itemPresenter.Button.gameObject;
                            first = false;        
                            
                            var nav = itemPresenter.Button.navigation;
                            nav.mode = Navigation.Mode.Explicit;
                            itemPresenter.Button.navigation = nav;
                        }
                        else
                            _runtimeInputHandler.MapVerticalNavigation(lastPres.Button, itemPresenter.Button);

                        lastPres = itemPresenter;
                    }
                }
                
                // The bargains header is added unconditionally, even when the service returns no
                // bargains.
                var header = _bazaarHeaderFactory.Create(presenter.Container, string.Empty);
                header.Initialize("Bargains available");
                _headerItems.Add(header);
                var isFirst = true;
                foreach (var bargain in _prospectsAndBargainsService.ReturnPortBargains())
                {
                    var itemPresenter = _bazaarItemFactory.Create(presenter.Container, string.Empty);
                    var bargainPres = new BargainPresentation(bargain, _characterService.CurrentCharacter, _formatter);
                    itemPresenter.Initialize(null, bargainPres, presenter, false, false,
                        () => { SwitchContent(ViewBargain, presenter, bargainPres); }, null);
                    _bazaarItems.Add(itemPresenter);
                    
                    // A bargain becomes the initial selection only when no pending prospect
                    // already claimed it.
                    if (isFirst)
                    {
                        if (firstSelected == null)
                            firstSelected = itemPresenter.Button.gameObject;
                        isFirst = false;
                    }
                    
                    
                    // When pending prospects were listed, the first bargain is chained below the
                    // last prospect. For example, two prospects and three bargains form one
                    // vertical chain P1–P2–B1–B2–B3.
                    if (lastPres == null)
                    {
                        var nav = itemPresenter.Button.navigation;
                        nav.mode = Navigation.Mode.Explicit;
                        itemPresenter.Button.navigation = nav;
                    }
                    else
                        _runtimeInputHandler.MapVerticalNavigation(lastPres.Button, itemPresenter.Button);
                
                
                    lastPres = itemPresenter;
                }
            }
            else
            {
            // At a major dock, only prospects the character has not yet accepted in the current
            // setting are offered.
            var header = _bazaarHeaderFactory.Create(presenter.Container, string.Empty);
            header.Initialize("Prospects available");
            _headerItems.Add(header);
            var isFirst = true;
            foreach (var prospect in _characterService.CurrentCharacter.PlayerProspects.Where(x =>
                x.Accepted == false && x.Setting == _characterService.CurrentCharacter.Setting))
            {
                var itemPresenter = _bazaarItemFactory.Create(presenter.Container, string.Empty);
                var prospectPres = new ProspectPresentation(prospect.Prospect, _characterService.CurrentCharacter,
                    _formatter, prospect.DemandLeft);

                // The count is re-checked for each item. Once the limit is reached, every listed
                // prospect is marked locked.
                if (_characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted) >= _config.ProspectsAllowed)
                    prospectPres.IsLocked = true;

                // Offered prospects have no click action. Accepting goes through the
                // AcceptProspect callback instead.
                itemPresenter.Initialize(prospectPres, null, presenter, true, false, null, AcceptProspect);
                _bazaarItems.Add(itemPresenter);
                
                if (isFirst)
                {
                    if (firstSelected == null)
                        firstSelected = itemPresenter.Button.gameObject;
                    isFirst = false;

                    var nav = itemPresenter.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    itemPresenter.Button.navigation = nav;
                }
                else
                _runtimeInputHandler.MapVerticalNavigation(lastPres.Button, itemPresenter.Button);      
                
                
                lastPres = itemPresenter;
            }
            }

            // The back action is set to GamepadBackout here. CreateDeclineButton later replaces it
            // while a detail view is shown. firstSelected stays null when no items were created.
            DisplayBazaarArtwork();
            _gamepadNavService.CreateGamepadNavInfo(BazaarPanel.GetButtonContainer(), false, false, true, true, false, true, false, false);
            _runtimeInputHandler.SetBackAction(GamepadBackout);
            _runtimeInputHandler.SetFirstSelected(firstSelected);
        }

        /// <summary>
        /// Clears whichever Director slot the panel currently occupies, then destroys it. The panel
        /// fields and subscriptions are left in place; the next Show's ClearPanel nulls and
        /// disposes them.
        /// </summary>
        private void Hide()
        {
            Director.ClearPanel(_bazaarPanel.CurrentLocation);
            _bazaarPanel.Destroy();
            _currentlyOpen = false;
            if (Director.PanelsEmpty())
                _gameState.GamePaused.SetValueAndForceNotify(false);

            if (_selectBazaarIndexButton != null)
                _runtimeInputHandler.SetFirstSelected(_selectBazaarIndexButton);

            _runtimeInputHandler.ClearBackAction();
        }

        /// <summary>
        /// Hides, then runs the full teardown, so closing with the gamepad also clears the back
        /// action and resets the switching flag.
        /// </summary>
        private void GamepadBackout()
        {
            Hide();
            DisposePresenter();
            
            if (_selectBazaarIndexButton != null)
                _runtimeInputHandler.SetFirstSelected(_selectBazaarIndexButton);
        }

        private void SaveCharacter()
        {
            // The save is told whether this is a major dock.
            _characterService.Save(_gameState.IsMajorDock);
        }

        /// <summary>
        /// Matches the character's prospect entry by Id, marks it accepted, and takes its
        /// destination setting from the service's record of the same prospect. It then applies the
        /// prospect's quality effects to the character.
        /// </summary>
        private void AcceptProspect(IBazaarPresenter pres, ProspectPresentation prospectPres)
        {
            var prospectInList =
                _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x =>
                    x.Prospect.Id == prospectPres.Id);

            if (prospectInList != null)
            {
                prospectInList.Accepted = true;
                prospectInList.DestinationSetting = _prospectsAndBargainsService.ReturnProspect(prospectPres.Id).Setting;
            }
            

            prospectInList.Prospect.QualitiesAffected.EnactQualityEffects(_characterService.CurrentCharacter);
            
            // The hold display is refreshed so it reflects the changes from accepting.
            _prospectsAndBargainsService.RedrawHoldIfOpen();

            // Rebuilding the list re-runs the limit check, so remaining prospects lock once the
            // allowance is reached.
            SwitchContent(ReturnToBazaar, pres);
        }

        /// <summary>
        /// Midpoint action for returning from a detail view. It switches off gamepad quantity
        /// control, destroys the detail widgets, then redraws the list through Show. Show's
        /// ClearPanel rebuilds both panels anyway.
        /// </summary>
        private void ReturnToBazaar(IBazaarPresenter pres)
        {
            _gamepadNavService.ToggleQuantity(false);
            if (_declineButton != null)
                _declineButton.Destroy();
            if (_acceptButton != null)
                _acceptButton.Destroy();
            if (_availabilityPresenter != null)
                _availabilityPresenter.Destroy();
            
            _artPanel = null;
            
            _bazaarPresenter.AcceptingProspect = false;
            Show();
        }

        private void BackFromProspectView()
        {
            SwitchContent(ReturnToBazaar, _bazaarPresenter);
        }

        /// <summary>
        /// Replaces the list with a buy view for one bargain. Stock is re-read from the service so
        /// the view reflects purchases made earlier. canBuy only checks that one unit is
        /// affordable. The purchase lambda reads the chosen quantity when the button is clicked,
        /// not when the view is built.
        /// </summary>
        private void ViewBargain(IBazaarPresenter pres, BargainPresentation bargainPres)
        {
            _bazaarItems.ForEach(x => { x.Destroy(); });
            _headerItems.ForEach(x => { x.Destroy(); });
            pres.UpdateTitleAndDescription(bargainPres.Name, bargainPres.Description);
            var bargain = _prospectsAndBargainsService.ReturnBargain(bargainPres.Id);
            var characterLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(bargain.Offer);
            var sovereigns = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            var availabilityPresenter = _availabilityFactory.Create(pres.Container, string.Empty);
            bargainPres.Stock = _prospectsAndBargainsService.ReturnBargainStock(bargainPres.Id);
            var canBuy = sovereigns >= bargainPres.Price;
            availabilityPresenter.InitializeBargainOrProspect(true, bargainPres.Price, 0, bargain.Offer,
                () => { PurchaseBargain(availabilityPresenter, bargainPres, availabilityPresenter.ReturnQuantity()); },
                () => { IncreaseItem(availabilityPresenter, bargainPres, null); },
                () => { DecreaseItem(availabilityPresenter, bargainPres, null); }, _prospectsAndBargainsService.ReturnBargainStock(bargainPres.Id),
                canBuy);

            // Disables buying when the starting quantity already exceeds stock, for example stock
            // 0 with a quantity of 1.
            if (availabilityPresenter.ReturnQuantity() > _prospectsAndBargainsService.ReturnBargainStock(bargainPres.Id))
                availabilityPresenter.SetBuySellButtonInteractability(false);
            
            _availabilityPresenter = availabilityPresenter;
            
            // The return button label is passed as a fixed string.
            CreateDeclineButton(pres, "返回");
            
            // Gamepad navigation is made explicit as a small loop: the quality icon goes right or
            // down to Buy, Buy goes left or up to the icon and down to the decline button, and the
            // decline button goes up to Buy.
            var quality = _availabilityPresenter.QualityIcon.GetComponent<Button>();
            
            var symbolQualityNav = quality.navigation;
            symbolQualityNav.mode = Navigation.Mode.Explicit;
            
            symbolQualityNav.selectOnRight = _availabilityPresenter.BuyButton;
            symbolQualityNav.selectOnDown = _availabilityPresenter.BuyButton;
            
            quality.navigation = symbolQualityNav;
            
            var buyNav = _availabilityPresenter.BuyButton.navigation;
            buyNav.mode = Navigation.Mode.Explicit;
            
            buyNav.selectOnLeft = quality;
            buyNav.selectOnUp = quality;
            buyNav.selectOnDown = _declineButton.Button;

            _availabilityPresenter.BuyButton.navigation = buyNav;
            
            var declineButtonNav = _declineButton.Button.navigation;
            declineButtonNav.mode = Navigation.Mode.Explicit;

            declineButtonNav.selectOnUp = _availabilityPresenter.BuyButton;

            _declineButton.Button.navigation = declineButtonNav;

            _runtimeInputHandler.SetFirstSelected(_availabilityPresenter.BuyButton.gameObject);

            // The adjuster is attached to the buy button so gamepad input while Buy is selected
            // changes the quantity through the same increase and decrease paths as the on-screen
            // buttons.
            _availabilityPresenter.BuyButton.gameObject.AddComponent<ControllerQuantityAdjuster>()
                .Init(null, () => 
                    {IncreaseItem(availabilityPresenter, bargainPres, null);}, () =>
                    {DecreaseItem(availabilityPresenter, bargainPres, null);}, _playerInput, false);

            _gamepadNavService.ToggleQuantity(true);
        }

        /// <summary>
        /// Replaces the list with a sell view for one prospect. Selling is allowed only while the
        /// service reports demand above zero. The payment per unit is shown instead of a price.
        /// </summary>
        private void ViewProspectEnd(IBazaarPresenter pres, ProspectPresentation prospectPres, bool completed)
        {
            _bazaarItems.ForEach(x => { x.Destroy(); });
            _headerItems.ForEach(x => { x.Destroy(); });
            pres.UpdateTitleAndDescription(prospectPres.Name, prospectPres.Description);
            var prospect = _prospectsAndBargainsService.ReturnProspect(prospectPres.Id);
            var demand = _prospectsAndBargainsService.ReturnProspectDemand(prospectPres.Id);
            var characterLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(prospect.Request);
            var availabilityPresenter = _availabilityFactory.Create(pres.Container, string.Empty);
            var canSell = demand > 0;
            availabilityPresenter.InitializeBargainOrProspect(false, 0, prospectPres.Payment, prospect.Request,
                () => { SellProspect(availabilityPresenter, prospectPres, availabilityPresenter.ReturnQuantity()); },
                () => { IncreaseItem(availabilityPresenter, null, prospectPres); },
                () => { DecreaseItem(availabilityPresenter, null, prospectPres); }, demand, canSell);
            
            // Disables selling when the starting quantity exceeds what the character holds. For
            // example, holding 0 of the requested good against a quantity of 1 disables the
            // button.
            if (availabilityPresenter.ReturnQuantity() > characterLevel)
                availabilityPresenter.SetBuySellButtonInteractability(false);
            
            _availabilityPresenter = availabilityPresenter;
            
            CreateDeclineButton(pres, "返回");
            
            var quality = _availabilityPresenter.QualityIcon.GetComponent<Button>();
            
            var symbolQualityNav = quality.navigation;
            symbolQualityNav.mode = Navigation.Mode.Explicit;
            
            symbolQualityNav.selectOnRight = _availabilityPresenter.BuyButton;
            symbolQualityNav.selectOnDown = _availabilityPresenter.BuyButton;
            
            quality.navigation = symbolQualityNav;
            
            var buyNav = _availabilityPresenter.BuyButton.navigation;
            buyNav.mode = Navigation.Mode.Explicit;
            
            buyNav.selectOnLeft = quality;
            buyNav.selectOnUp = quality;
            buyNav.selectOnDown = _declineButton.Button;

            _availabilityPresenter.BuyButton.navigation = buyNav;
            
            var declineButtonNav = _declineButton.Button.navigation;
            declineButtonNav.mode = Navigation.Mode.Explicit;

            declineButtonNav.selectOnUp = _availabilityPresenter.BuyButton;

            _declineButton.Button.navigation = declineButtonNav;

            // Unlike the bargain view, the initial selection here is the quality icon.
            _runtimeInputHandler.SetFirstSelected(quality.gameObject);
            
            _availabilityPresenter.BuyButton.gameObject.AddComponent<ControllerQuantityAdjuster>()
                .Init(null, () => 
                    {IncreaseItem(availabilityPresenter, null, prospectPres);}, () =>
                    {DecreaseItem(availabilityPresenter, null, prospectPres);}, _playerInput, false);

            _gamepadNavService.ToggleQuantity(true);
        }

        /// <summary>
        /// Rejects the purchase when the total cost is too high. For example, price 30 × quantity 3
        /// = 90 against 80 Sovereigns disables Buy and changes nothing. Otherwise the service
        /// records the purchase, stock is re-read, and the total is deducted as a negative quality
        /// change.
        /// </summary>
        private void PurchaseBargain(IBazaarAvailabilityPresenter pres, BargainPresentation bargainPres,
            int quantityBought)
        {
            var sovereigns =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            if (sovereigns < bargainPres.Price * quantityBought)
            {
                pres.SetBuySellButtonInteractability(false);
                return;
            }

            _prospectsAndBargainsService.ProcessBargainPurchase(bargainPres.Id, quantityBought);

            bargainPres.Stock = _prospectsAndBargainsService.ReturnBargainStock(bargainPres.Id);

            _characterService.CurrentCharacter.AcquireQuality(
                _wellKnownQualityProvider.Sovereigns(),
                -(bargainPres.Price * quantityBought));
            // Afterwards, Buy stays enabled only while the current quantity is affordable and
            // within the new stock. For example, if stock falls to 1 while the quantity is 2, Buy
            // is disabled and focus moves to the decline button so it does not sit on a dead
            // control.
            pres.AlterQuantity(0, true, bargainPres.Price, true, sovereigns);
            var currentQuantity = pres.ReturnQuantity();
            var canAfford = sovereigns >= bargainPres.Price * currentQuantity;
            if (currentQuantity > bargainPres.Stock)
                canAfford = false;
    
            pres.SetBuySellButtonInteractability(canAfford);

            if (!canAfford)
                _runtimeInputHandler.SetFirstSelected(_declineButton.Button.gameObject);
            
            // Pushes the new stock into the quantity display, updates the list's currency,
            // refreshes the wider UI and saves.
            pres.UpdateQuantityIfActive(bargainPres.Stock, true);
            _bazaarPresenter.UpdateCurrency(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
            _redrawService.UiRedraw();
            
            SaveCharacter();
        }

        /// <summary>
        /// Rejects the sale when the quantity exceeds the character's holding of the requested
        /// good. Otherwise it pays quantity × payment and removes that many goods. For example,
        /// payment 50 and quantity 3 give +150 Sovereigns and −3 goods.
        /// </summary>
        private void SellProspect(IBazaarAvailabilityPresenter pres, ProspectPresentation prospectPres, int quantitySold)
        {
            var prospect = _prospectsAndBargainsService.ReturnProspect(prospectPres.Id);
            var characterLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(prospect.Request);

            var demand = _prospectsAndBargainsService.ReturnProspectDemand(prospectPres.Id);
            if (quantitySold > characterLevel)
            {
                pres.UpdateQuantityIfActive(prospectPres.Demand, false);
                pres.SetBuySellButtonInteractability(false);
                return;
            }
            
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Sovereigns(), 
                quantitySold * prospectPres.Payment);
            
            _characterService.CurrentCharacter.AcquireQuality(prospect.Request, -quantitySold);

            // The holding is read again after the sale so the check below uses the remaining
            // amount.
            characterLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(prospect.Request);
            
            
            // The local Demand is set from the pre-sale value minus the sold amount. The service
            // is then adjusted, and the displayed quantity is refreshed from the service's new
            // demand.
            prospectPres.Demand = demand - quantitySold;

            _prospectsAndBargainsService.AdjustProspectDemand(prospectPres.Id, quantitySold);

            demand = _prospectsAndBargainsService.ReturnProspectDemand(prospectPres.Id);
            pres.UpdateQuantityIfActive(demand, false);
            
            // The same quantity is checked against what is left. For example, holding 5 and
            // selling 3 leaves 2, and 3 > 2, so Sell is disabled and focus moves to the Less
            // button.
            if (quantitySold > characterLevel)
                {
                pres.SetBuySellButtonInteractability(false);
                
                _runtimeInputHandler.SetFirstSelected(pres.LessButton.gameObject);
                }
            
            // When demand reaches zero, the prospect's completion is shown.
            if (demand == 0)
                DisplayMessages(prospect, pres);

            
            _bazaarPresenter.UpdateCurrency(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
            _redrawService.UiRedraw();

            SaveCharacter();
        }

        /// <summary>
        /// Dims the availability view to 40% opacity, then enacts the first completion whose
        /// quality requirements the character meets. Its resulting messages and satisfaction text
        /// go into a storylet end presenter. That presenter starts at alpha 0 and fades in on top
        /// of the dimmed view.
        /// </summary>
        private void DisplayMessages(Prospect prospect, IBazaarAvailabilityPresenter itemPres)
        {
            SwitchContent(itemPres.CanvasGroup, false);
            var completion = prospect.Completions.FirstOrDefault(x =>
                x.QualitiesRequired.OpenFor(_characterService.CurrentCharacter));
            var questEndMessages = completion.QualitiesAffected.EnactQualityEffects(_characterService.CurrentCharacter)
                .GetMessages().Select(m => m.GetPresentation(this._formatter)).ToList();
            var questEnd = _storyletEndFactory.Create(_bazaarPresenter.Container, string.Empty);
            questEnd.CanvasGroup.alpha = 0;
            questEnd.Initialize(null, questEndMessages);
            questEnd.HardSetDescription(completion.SatisfactionMessage);
            SwitchContent(questEnd.CanvasGroup, true);
        }

        /// <summary>
        /// The limit is bargain stock or remaining prospect demand, and a prospect with no demand
        /// left does nothing. After adding one, a bargain checks the total cost: price 20, 50
        /// Sovereigns, quantity 2→3 costs 60 and disables Buy. A prospect is sellable while the
        /// quantity is at most the held amount.
        /// </summary>
        private void IncreaseItem(IBazaarAvailabilityPresenter pres, BargainPresentation bargainPres,
            ProspectPresentation prospectPres)
        {
            var currentQuantity = pres.ReturnQuantity();
            var maxQuantity = 0;
            var price = 0;
            if (bargainPres != null)
            {
                maxQuantity = bargainPres.Stock;
                price = bargainPres.Price;
            }

            if (prospectPres != null)
            {
                if (prospectPres.Demand <= 0)
                    return;
                maxQuantity = prospectPres.Demand;
                price = prospectPres.Payment;
            }

            if (currentQuantity >= maxQuantity)
                return;

            var sovereigns = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            // The fourth argument tells the presenter whether this is a bargain.
            pres.AlterQuantity(1, true, price, bargainPres != null, sovereigns);
            currentQuantity = pres.ReturnQuantity();

            var canAfford = false;

            if (bargainPres != null)
                canAfford = sovereigns >= price * pres.ReturnQuantity();

            if (prospectPres != null && currentQuantity <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                _prospectsAndBargainsService.ReturnProspect(prospectPres.Id).Request))
                canAfford = true;

            pres.SetBuySellButtonInteractability(canAfford);

            // When the gamepad has no selection, Buy is selected again so input still has a
            // target.
            if (EventSystem.current.currentSelectedGameObject == null)
                _runtimeInputHandler.SetFirstSelected(pres.BuyButton.gameObject);
        }

        /// <summary>
        /// The quantity never drops below 1, and the method returns before touching anything at
        /// that floor. The affordability rules match IncreaseItem. It also disables the button when
        /// the quantity is still above the limit, for example after stock fell below the chosen
        /// quantity.
        /// </summary>
        private void DecreaseItem(IBazaarAvailabilityPresenter pres, BargainPresentation bargainPres,
            ProspectPresentation prospectPres)
        {
            var currentQuantity = pres.ReturnQuantity();
            var maxQuantity = 0;
            var price = 0;

            if (currentQuantity <= 1)
                return;

            if (bargainPres != null)
            {
                maxQuantity = bargainPres.Stock;
                price = bargainPres.Price;
            }

            if (prospectPres != null)
            {
                if (prospectPres.Demand <= 0)
                    return;
                maxQuantity = prospectPres.Demand;
                price = prospectPres.Payment;
            }

            var sovereigns = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            pres.AlterQuantity(-1, true, price, bargainPres != null, sovereigns);
            currentQuantity = pres.ReturnQuantity();

            var canAfford = false;

            if (bargainPres != null)
                canAfford = sovereigns >= price * currentQuantity;

            if (prospectPres != null && currentQuantity <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                _prospectsAndBargainsService.ReturnProspect(prospectPres.Id).Request))
                canAfford = true;

            if (currentQuantity > maxQuantity)
                canAfford = false;

            pres.SetBuySellButtonInteractability(canAfford);
        }

        /// <summary>
        /// Unguarded crossfade with no presentation argument. UniRx ToObservable wraps the
        /// coroutine and Subscribe starts it. This overload neither checks nor sets
        /// _switchingPanels.
        /// </summary>
        public void SwitchContent(Action<IBazaarPresenter> contentGeneration, IBazaarPresenter pres)
        {    
             CrossfadePanel(contentGeneration, pres).ToObservable().Subscribe();
        }
        /// <summary>
        /// Fades a single canvas group rather than the whole panel, used for the completion
        /// messages.
        /// </summary>
        public void SwitchContent(CanvasGroup canvas, bool fadeIn)
        {          
             CrossfadeCanvas(canvas, fadeIn).ToObservable().Subscribe();
        }
        
        /// <summary>
        /// Each frame, the counter advances by Time.fixedDeltaTime rather than the real frame time,
        /// so real duration depends on frame rate. For example, with a 0.02 s fixed step each 0.4 s
        /// half takes 20 frames. Mathf.Lerp clamps t, so alpha stays within 0–1. The content
        /// delegate runs at the midpoint, while the panel is fully transparent.
        /// </summary>
        private IEnumerator CrossfadePanel(Action<IBazaarPresenter> midpointAction, IBazaarPresenter pres)
        {
            var count = 0f;
            const float fadeTime = .4f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(1, 0, count / fadeTime));
                yield return null;
            }

            // Reaching this call only after the fade-out ensures the old content is never seen
            // being destroyed.
            midpointAction(pres);

            count = 0f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(0, 1, count / fadeTime));
                yield return null;
            }
        }

        /// <summary>
        /// Fading out only dims to 0.4 alpha, so the faded content stays faintly visible. Fading in
        /// goes from 0 to 1. Each direction takes 0.6 s, counted the same frame-based way as
        /// CrossfadePanel.
        /// </summary>
        private IEnumerator CrossfadeCanvas(CanvasGroup canvas, bool fadeIn)
        {
            const float fadeTime = 0.6f;
            var count = 0f;

            if (!fadeIn)
            {
                while (count < fadeTime)
                {
                    count += Time.fixedDeltaTime;
                    canvas.alpha = Mathf.Lerp(1, 0.4f, count / fadeTime);
                    yield return null;
                }
            }
            else
            {
                while (count < fadeTime)
                {
                    count += Time.fixedDeltaTime;
                    canvas.alpha = Mathf.Lerp(0, 1, count / fadeTime);
                    yield return null;
                }
            }
        }
                              
        /// <summary>
        /// Bargain view switch. Repeated clicks during a fade are dropped, so only one detail view
        /// is built.
        /// </summary>
        public void SwitchContent(Action<IBazaarPresenter, BargainPresentation> contentGeneration,
            IBazaarPresenter pres, BargainPresentation bargainPres)
        {
            if (_switchingPanels)
                return;

            _switchingPanels = true;
            
            CrossfadePanel(contentGeneration,  pres, bargainPres).ToObservable().Subscribe();
        }
        
        /// <summary>
        /// Prospect view switch with a completion flag. It uses the same guard.
        /// </summary>
        public void SwitchContent(Action<IBazaarPresenter, ProspectPresentation, bool> contentGeneration,
            IBazaarPresenter pres, ProspectPresentation prospectPres, bool complete)
        {
            if (_switchingPanels)
                return;

            _switchingPanels = true;
            
            CrossfadePanel(contentGeneration,  pres, prospectPres, complete).ToObservable().Subscribe();
        }

        /// <summary>
        /// Prospect switch whose delegate takes no flag. It uses the same guard.
        /// </summary>
        public void SwitchContent(Action<IBazaarPresenter, ProspectPresentation> contentGeneration,
            IBazaarPresenter pres, ProspectPresentation prospectPres)
        {
            if (_switchingPanels)
                return;
            
            _switchingPanels = true;
            
            CrossfadePanel(contentGeneration,  pres, prospectPres).ToObservable().Subscribe();
        }

        /// <summary>
        /// Same fade as the unguarded version, but it clears _switchingPanels after the fade-in so
        /// the next guarded switch can run.
        /// </summary>
        private IEnumerator CrossfadePanel(Action<IBazaarPresenter, BargainPresentation> midpointAction,
            IBazaarPresenter pres, BargainPresentation bargainPres)
        {
            var count = 0f;
            const float fadeTime = .4f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(1, 0, count / fadeTime));
                yield return null;
            }

            midpointAction(pres, bargainPres);

            count = 0f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(0, 1, count / fadeTime));
                yield return null;
            }

            // Cleared only after the fade-in completes, so clicks during any part of the fade are
            // ignored.
            _switchingPanels = false;
        }
        
        /// <summary>
        /// Passes the completion flag through to the midpoint delegate unchanged.
        /// </summary>
        private IEnumerator CrossfadePanel(Action<IBazaarPresenter, ProspectPresentation, bool> midpointAction,
            IBazaarPresenter pres, ProspectPresentation prosPres, bool complete)
        {
            var count = 0f;
            const float fadeTime = .4f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(1, 0, count / fadeTime));
                yield return null;
            }

            midpointAction(pres, prosPres, complete);

            count = 0f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(0, 1, count / fadeTime));
                yield return null;
            }

            _switchingPanels = false;
        }

        /// <summary>
        /// The fade matches the other overloads. The guard is released once the panel is fully
        /// visible again.
        /// </summary>
        private IEnumerator CrossfadePanel(Action<IBazaarPresenter, ProspectPresentation> midpointAction,
            IBazaarPresenter pres, ProspectPresentation prosPres)
        {
            var count = 0f;
            const float fadeTime = .4f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(1, 0, count / fadeTime));
                yield return null;
            }

            midpointAction(pres, prosPres);

            count = 0f;

            while (count < fadeTime)
            {
                count += Time.fixedDeltaTime;
                BazaarPanel.SetAlpha(Mathf.Lerp(0, 1, count / fadeTime));
                yield return null;
            }

            _switchingPanels = false;
        }
    }
}
