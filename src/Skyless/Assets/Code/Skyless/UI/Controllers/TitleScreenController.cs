/*
 * Drives the game's title menu. InitTitleScreen wires the input subscriptions, resets the
 * character and credits state, builds the menu presenter with its six buttons, and picks which
 * button starts selected. Button clicks either open a sub-screen (the load list, the new-game mode
 * choice, options or credits) that hides the menu and later calls Show to restore it, or they
 * start a path that loads a save or begins character creation. Loading paths go through LoadRepos
 * and CheckSave. They then either hand off to the death-choice flow, or tear the menu down with
 * DestroyTitleScreen and additively load the game scene. Subscriptions are collected in
 * _disposables, _newGameBackDisposables and _creditsExit so that DestroyTitleScreen can release
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Skyless.Game.Data;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Uses the inherited Director as the parent for the HUD and title-screen presenters, for
    /// crossfades, and as the target of the input binding.
    /// </summary>
    public class TitleScreenController : BaseClasses.Controller, ITitleScreenController
    {
        private readonly IPresenterFactory<ITitleMenuPresenter> _titleScreenPresenterFactory;
        private readonly IPresenterFactory<IVerticalScrollViewPresenter> _scrollViewPresenterFactory;
        private readonly IPresenterFactory<ISaveGamePresenter> _saveGameViewPresenterFactory;
        private readonly IOptionsMenuController _optionsMenu;
        private readonly ICreditsController _credits;
        private readonly IPresenterFactory<ITitlescreenButtonPresenter> _titleButtonPresenterFactory;
        private readonly IPresenterFactory<INewGamePresenter> _newGamePresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly ICharacterService _characterService;
        private readonly IConfiguration _config;
        private readonly ICharacterRepository _characterRepo;
        private readonly IGameState _gameState;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IPreferencesService _preferencesService;
        private readonly IPlayerInput _playerInput;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IGamepadNavService _gamepadNavService;
        /// <summary>
        /// Scene name that MoveToNextScene loads additively once the menu has been torn down.
        /// </summary>
        private const string INIT_GAME = "Init Game";
        private ITitleMenuPresenter _titlePresenter;
        private IVerticalScrollViewPresenter _scrollViewPresenter;
        /// <summary>
        /// Snippets listed by LoadGame. ReturnFromLoadGameScreen reloads them from the repository,
        /// so a deleted save is not listed the next time the screen opens.
        /// </summary>
        private List<SaveFileSnippet> _saveSnippets;
        /// <summary>
        /// Gamepad-activity subscriptions made while the menu and load list are built; they are
        /// disposed only by DestroyTitleScreen.
        /// </summary>
        private readonly IList<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Subscriptions for the new-game Back button. Clear disposes every item it holds, so
        /// leaving the mode screen stops the visibility updates.
        /// </summary>
        private readonly CompositeDisposable _newGameBackDisposables = new CompositeDisposable();
        /// <summary>
        /// Holds the Continue and Load buttons so Show can disable both together when no save
        /// folders remain.
        /// </summary>
        private List<ITitlescreenButtonPresenter> _titleLoadAndContinueButtons;
        private ICharacterCreationController _characterCreationController;
        private TitleScreen _titleScreenScript;
        /// <summary>
        /// Save folder that the continue or load path works on. CheckSave, Regenerate and
        /// LoadChosenGameAfterRepoLoad all read it, so it must be set before CheckSave runs.
        /// </summary>
        private string _lineageFolder;
        const int MAX_SAVE_EXAMPLES = 5;
        private INewGamePresenter _newGamePres;
        /// <summary>
        /// Every open scene except "UI", captured by CreateNewGameMode and unloaded by
        /// CharacterCreation.
        /// </summary>
        private List<Scene> _allScenes;
        /// <summary>
        /// Passed to character creation. CreateNewGameFromTitleScreen sets it to null;
        /// CreateNewGameFromLegacyScreen sets it to the dead character.
        /// </summary>
        private SkylessCharacter _legacyCharacter;
        private bool _legacyMode;
        public Sprite NewAdvertImage;
        public string NewAdvertUrl;
        private IDeathInterstitialController _deathController;
        /// <summary>
        /// Credits input subscriptions. DestroyTitleScreen disposes them and swaps in an empty
        /// list, so the next InitTitleScreen starts without stale handlers.
        /// </summary>
        private List<IDisposable> _creditsExit;

        /// <summary>
        /// Only stores the dependencies and sets defaults: an empty lineage folder, no advert, and
        /// the empty credits subscription list that InitTitleScreen appends to.
        /// </summary>
        public TitleScreenController(IPresenterFactory<ITitleMenuPresenter> titleScreenPresenterFactory,
            IPresenterFactory<ITitlescreenButtonPresenter> titleScreenButtonPresenterFactory,
            ICharacterService characterService, IConfiguration config, IGameState gameState,
            IPresenterFactory<IVerticalScrollViewPresenter> scrollViewPresenterFactory,
            IPresenterFactory<ISaveGamePresenter> saveGamePresenterFactory, IOptionsMenuController optionsMenu,
            ICreditsController credits, ICharacterRepository characterRepo, IMusicService musicService,
            ISFXService sfxService, IPreferencesService preferencesService,
            IPresenterFactory<INewGamePresenter> newGamePresenterFactory, IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            ICharacterCreationController characterCreation, IPlayerInput playerInput,
            IRuntimeInputHandler runtimeInputHandler, IJsonSerializer jsonSerializer, IGamepadNavService gamepadNavService)
        {
            _titleScreenPresenterFactory = titleScreenPresenterFactory;
            _titleButtonPresenterFactory = titleScreenButtonPresenterFactory;
            _scrollViewPresenterFactory = scrollViewPresenterFactory;
            _saveGameViewPresenterFactory = saveGamePresenterFactory;
            _newGamePresenterFactory = newGamePresenterFactory;
            _buttonFactory = buttonFactory;
            _optionsMenu = optionsMenu;
            _credits = credits;
            _characterService = characterService;
            _config = config;
            _characterRepo = characterRepo;
            _gameState = gameState;
            _lineageFolder = string.Empty;
            _musicService = musicService;
            _sfxService = sfxService;
            _preferencesService = preferencesService;
            _characterCreationController = characterCreation;
            _playerInput = playerInput;
            _runtimeInputHandler = runtimeInputHandler;
            _jsonSerializer = jsonSerializer;
            _gamepadNavService = gamepadNavService;
            NewAdvertImage = null;
            NewAdvertUrl = string.Empty;
            _creditsExit = new List<IDisposable>();
        }

        /// <summary>
        /// Must run before any button callback, because the Create* methods and Show need
        /// _titlePresenter, _titleScreenScript and the button list set here; it always returns
        /// null.
        /// </summary>
        public Action InitTitleScreen(List<SaveFileSnippet> snippets, TitleScreen titleScreenScript)
        {
            // The predicate is checked on each key press. For example, Fire1 closes the credits
            // only while GamepadActive is false, whereas Pause and UICancel close them in either
            // mode.
            _creditsExit.Add(_playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.Pause
                            || (x.Option == ControlOption.Fire1 && !_gameState.GamepadActive.Value) || x.Option == ControlOption.UICancel)
                .Subscribe(y => ExitCreditsIfOpen()));
            _preferencesService.ParallaxEnabled = true;
            // Holding UISelect speeds the credits up and releasing it slows them down; both
            // handlers do nothing while the credits are closed.
            _creditsExit.Add(_playerInput.WhenKeyDown.Where(x => x.Option == (ControlOption.UISelect)).Subscribe(y => SpeedupCreditsIfOpen()));
            _creditsExit.Add(_playerInput.WhenKeyUp.Where(x => x.Option == (ControlOption.UISelect)).Subscribe(y => SlowdownCreditsIfOpen()));
            _creditsOpen = false;
            _gameState.ViewingCredits = false;
            _continueSelected = false;
            _runtimeInputHandler.SetupBinding(_playerInput, Director);
            // Buttons left over from an earlier call are destroyed before new ones are built under
            // the fresh presenter.
            if (_continueBtn != null)
            {
                _continueBtn.Destroy();
            }
            if (_newGameBtn != null)
            {
                _newGameBtn.Destroy();
            }
            // A new list is needed because CreateContinueButton and CreateLoadGameButton append to
            // it.
            _titleLoadAndContinueButtons = new List<ITitlescreenButtonPresenter>();
            _titleScreenScript = titleScreenScript;
            SetupPlayerPrefs();
            // Clears any loaded character, so the menu starts with no current character.
            if (_characterService.CurrentCharacter != null)
            {
                _characterService.SetCurrentCharacter(null);
            }
            _saveSnippets = snippets;
            // The presenter must exist before the buttons are made, since each one is parented to
            // its ButtonContainerObject. Continue must be created before New Game, because New
            // Game reads _continueSelected.
            _titlePresenter = _titleScreenPresenterFactory.Create(Director.HUD, string.Empty);
            _titlePresenter.Initialise(_config.GameVersion);
            CreateContinueButton();
            CreateNewGameButton();
            CreateLoadGameButton();
            CreateOptionsButton();
            CreateCreditsButton();
            CreateQuitButton();
            // Gamepad hint info for the main menu container, built after every button has been
            // added to it.
            _gamepadNavService.CreateGamepadNavInfo(_titlePresenter.ButtonContainerObject.gameObject.transform, false, false, false, false, false, false, false, true);
            _lineageFolder = string.Empty;
            return null;
        }

        #region CREDITS
        /// <summary>
        /// Closes the credits only while they are open and clears both the local flag and the
        /// game-state flag.
        /// </summary>
        private void ExitCreditsIfOpen()
        {
            if (_creditsOpen)
            {
                _credits.Hide();
                _creditsOpen = false;
                _gameState.ViewingCredits = false;
            }
        }

        private void SpeedupCreditsIfOpen()
        {
            if (_creditsOpen)
            {
                _credits.Speedup(true);

            }
        }

        private void SlowdownCreditsIfOpen()
        {
            if (_creditsOpen)
            {
                _credits.Speedup(false);
            }
        }
        #endregion

        /// <summary>
        /// Only the image is tested, so an advert whose URL is empty still counts as existing.
        /// </summary>
        public bool NewAdvertExists()
        {
            return NewAdvertImage != null;
        }

        public void StoreNewAdvert(Sprite image, string url)
        {
            NewAdvertImage = image;
            NewAdvertUrl = url;
        }

        public Sprite ReturnNewAdvertsImage()
        {
            return NewAdvertImage;
        }

        public string ReturnNewAdvertsUrl()
        {
            return NewAdvertUrl;
        }

        /// <summary>
        /// PresentDeathChoice calls this controller, so it must be stored before a save that is
        /// awaiting death choices is continued or loaded.
        /// </summary>
        public void StoreDeathControllerReference(IDeathInterstitialController deathController)
        {
            _deathController = deathController;
        }

        /// <summary>
        /// A MusicLoop value of 1 turns looping on; any other value turns it off. The volumes are
        /// applied before SetupPreferences runs.
        /// </summary>
        private void SetupPlayerPrefs()
        {
            // Run preference setup checks
            _musicService.SetVolume(_preferencesService.MusicVol);
            _musicService.ToggleLoop(_preferencesService.MusicLoop == 1);
            _sfxService.SetVolume(_preferencesService.SFXVol);
            _preferencesService.SetupPreferences();
        }

        /// <summary>
        /// With no save folders, Continue is created but disabled. Otherwise it becomes the first
        /// selection and sets _continueSelected, which stops New Game from claiming that role.
        /// </summary>
        private void CreateContinueButton()
        {
            ITitlescreenButtonPresenter continueButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            // A click loads the repositories first, then crossfades into Continue.
            continueButton.WhenClickButton.Subscribe(x => LoadRepos(() => Director.Crossfade(FadeTimes.Medium, Continue)));
            continueButton.WhenSelectButton.Subscribe(x => _titlePresenter.MoveHighlighter(continueButton.Trans));
            continueButton.ButtonText = "继续";
            _continueBtn = continueButton;
            if (_characterRepo.SaveFolderCount() <= 0)
            {
                continueButton.SetInteractable(false);
            }
            else
            {
                _continueSelected = true;
                _runtimeInputHandler.SetFirstSelected(continueButton.Trans.gameObject);
                _titlePresenter.SetupFirstMenuItem(continueButton.Trans.gameObject);
                // Each time GamepadActive turns true, Continue is selected again so gamepad focus
                // lands on it.
                _disposables.Add(_gameState.GamepadActive.Where(x => x == true).Subscribe(y => SetContinueAsFirstSelectable()));
            }
            _titleLoadAndContinueButtons.Add(continueButton);
        }

        private void SetContinueAsFirstSelectable()
        {
            // Acts only while the title screen flag is set and the button still has a transform,
            // so it does nothing after MoveToNextScene or PresentDeathChoice clear the flag.
            if (_gameState.TitleScreen && _continueBtn.Trans != null)
            {
                _runtimeInputHandler.SetFirstSelected(_continueBtn.Trans.gameObject);
            }
        }

        private void CreateNewGameButton()
        {
            ITitlescreenButtonPresenter newGameButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            newGameButton.WhenClickButton.Subscribe(x => Director.Crossfade(FadeTimes.Medium, CreateNewGameFromTitleScreen));
            newGameButton.WhenSelectButton.Subscribe(x => _titlePresenter.MoveHighlighter(newGameButton.Trans));
            newGameButton.ButtonText = "新游戏";
            _newGameBtn = newGameButton;

            // Only when Continue did not take the first selection, that is, when no save folders
            // exist.
            if (!_continueSelected)
            {
                _runtimeInputHandler.SetFirstSelected(newGameButton.Trans.gameObject);
                _titlePresenter.MoveHighlighter(_newGameBtn.Trans);
                _titlePresenter.SetupFirstMenuItem(newGameButton.Trans.gameObject);
                _disposables.Add(_gameState.GamepadActive.Where(x => x == true).Subscribe(y => SetNewGameAsFirstSelectable()));
            }
        }

        private void SetNewGameAsFirstSelectable()
        {
            // Skipped once CharacterCreation has set _newGameBtn to null.
            if (_newGameBtn != null)
            {
                _runtimeInputHandler.SetFirstSelected(_newGameBtn.Trans.gameObject);
            }
        }

        /// <summary>
        /// The order matters. The mode presenter is destroyed, character creation is loaded
        /// additively, the scenes captured by CreateNewGameMode are unloaded, and the creation
        /// controller is then given the legacy data and this controller.
        /// </summary>
        private void CharacterCreation()
        {
            if (_newGamePres != null)
            {
                _newGamePres.Destroy();
            }
            // Atmosphere audio is stopped with a 1f argument before the scene switch.
            _sfxService.StopAtmosphere(1f);
            // Subscription to the sceneLoaded completed event will trigger the character creation scene to become active
            SceneManager.LoadSceneAsync("CharacterCreation", LoadSceneMode.Additive);
            // "UI" was left out of _allScenes, so it stays loaded alongside the character creation
            // scene.
            _allScenes.ForEach(x => SceneManager.UnloadSceneAsync(x));
            _characterCreationController.Initialise(_legacyCharacter, this, _legacyMode);
            // Clearing this makes SetNewGameBackButtonActivity and SetNewGameAsFirstSelectable
            // no-ops from now on.
            _newGameBtn = null;
        }

        private void CreateLoadGameButton()
        {
            ITitlescreenButtonPresenter loadGameButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            loadGameButton.WhenClickButton.Subscribe(x => LoadGame());
            loadGameButton.WhenSelectButton.Subscribe(x => _titlePresenter.MoveHighlighter(loadGameButton.Trans));
            loadGameButton.ButtonText = "载入游戏";
            // Same rule as Continue: no save folders means the load list cannot be opened.
            if (_characterRepo.SaveFolderCount() <= 0)
            {
                loadGameButton.SetInteractable(false);
            }
            _titleLoadAndContinueButtons.Add(loadGameButton);
        }

        private void CreateOptionsButton()
        {
            ITitlescreenButtonPresenter optionsButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            optionsButton.WhenClickButton.Subscribe(x => GoToOptionsMenu());
            optionsButton.WhenSelectButton.Subscribe(x => _titlePresenter.MoveHighlighter(optionsButton.Trans));
            optionsButton.ButtonText = "选项";
        }

        private void CreateCreditsButton()
        {
            ITitlescreenButtonPresenter creditsButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            creditsButton.WhenClickButton.Subscribe(x => GoToCredits());
            creditsButton.WhenSelectButton.Subscribe(x => _titlePresenter.MoveHighlighter(creditsButton.Trans));
            creditsButton.ButtonText = "示例汉化组";
        }

        private void CreateQuitButton()
        {
            ITitlescreenButtonPresenter quitButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            quitButton.WhenClickButton.Subscribe(x => QuitApplication());
            quitButton.WhenSelectButton.Subscribe(x => _titlePresenter.MoveHighlighter(quitButton.Trans));
            quitButton.ButtonText = "退出至桌面";
        }

        /// <summary>
        /// Builds the footer button of the load list. Clicking it, or the runtime back action, runs
        /// ReturnFromLoadGameScreen; _scrollViewPresenter must already exist.
        /// </summary>
        private void CreateReturnButton()
        {
            _returnBtn = _buttonFactory.Create(_scrollViewPresenter.FooterObject);
            _returnBtn.WhenClickButton.Subscribe(x => ReturnFromLoadGameScreen());
            _returnBtn.ButtonText = "返回游戏";
            _gamepadNavService.CreateGamepadNavInfo(_scrollViewPresenter.FooterObject.transform, true, false, false, true, false, true, false, false);
            // Both the true and the false transitions call ToggleReturnButton, which reads the
            // current value, so the button is visible only while no gamepad is active.
            _disposables.Add(_gameState.GamepadActive.Where(x => x == true).Subscribe(y => ToggleReturnButton()));
            _disposables.Add(_gameState.GamepadActive.Where(x => x == false).Subscribe(y => ToggleReturnButton()));
            _runtimeInputHandler.SetBackAction(ReturnFromLoadGameScreen);
        }

        /// <summary>
        /// Hides the on-screen return button while a gamepad is active; it always returns null.
        /// </summary>
        private Action ToggleReturnButton()
        {
            if (!_returnBtn.Equals(null))
            {
                _returnBtn.SetActive(!_gameState.GamepadActive.Value);
            }
            return null;
        }

        /// <summary>
        /// Set when Continue became the first selection; Show uses it to choose between Continue
        /// and New Game.
        /// </summary>
        private bool _continueSelected;
        private ITitlescreenButtonPresenter _continueBtn;
        private ITitlescreenButtonPresenter _newGameBtn;
        private IMenuButtonPresenter _newGameBackBtn;
        private IMenuButtonPresenter _returnBtn;
        private IGamepadNavInfoPresenter _navButton;
        /// <summary>
        /// Makes only the first snippet's Load button the initial selection; LoadGame resets it for
        /// each new list.
        /// </summary>
        private bool _firstLoadGameOption;
        private List<IMenuButtonPresenter> _loadGameButtons;
        /// <summary>
        /// Receives each snippet's Load and Delete buttons in that order and is then handed to the
        /// scroll view through StorePanel.
        /// </summary>
        private List<IMenuButtonPresenter> _deleteLoadButtons;
        /// <summary>
        /// Action deferred by CheckSave until the alert's Ok runs Regenerate.
        /// </summary>
        private Action _alertAction;
        private bool _creditsOpen;

        /// <summary>
        /// Adds a Load button and a Delete button under one snippet. Load goes through LoadRepos
        /// into LoadChosenGame with the snippet's folder; Delete removes that save.
        /// </summary>
        private void CreateSnippetButtons(ISaveGamePresenter newSnippetObject, string folderName)
        {
            IMenuButtonPresenter loadButton = _buttonFactory.Create(newSnippetObject.ControlsObject);
            loadButton.WhenClickButton.Subscribe(x => LoadRepos(() => LoadChosenGame(folderName)));
            loadButton.ButtonText = "载入";

            IMenuButtonPresenter deleteButton = _buttonFactory.Create(newSnippetObject.ControlsObject);
            deleteButton.WhenClickButton.Subscribe(x => DeleteChosenGame(newSnippetObject, folderName, loadButton));
            deleteButton.ButtonText = "删除";

            if (!_firstLoadGameOption)
            {
                _runtimeInputHandler.SetFirstSelected(loadButton.Button.gameObject);
                _firstLoadGameOption = true;
            }

            // Navigation is a struct, so it is copied, changed and assigned back; changing the
            // copy without reassigning it would have no effect.
            Navigation newNav = loadButton.Button.navigation;
            newNav.mode = Navigation.Mode.Vertical;
            loadButton.Button.navigation = newNav;

            Navigation deleteNav = deleteButton.Button.navigation;
            deleteNav.mode = Navigation.Mode.Vertical;
            deleteButton.Button.navigation = deleteNav;

            _loadGameButtons.Add(loadButton);
            _deleteLoadButtons.Add(loadButton);
            _deleteLoadButtons.Add(deleteButton);
        }

        /// <summary>
        /// Passes the continuation to the title-screen script's LoadRepos, which receives it as
        /// actionOnLoad.
        /// </summary>
        private void LoadRepos(Action actionOnLoad)
        {
            _titleScreenScript.LoadRepos(actionOnLoad);
        }

        /// <summary>
        /// Picks the most recent save folder first, because CheckSave reads the snippet for
        /// _lineageFolder.
        /// </summary>
        private void Continue()
        {
            _lineageFolder = _characterRepo.GetMostRecentSaveName();
            CheckSave(ContinueAction);
        }

        private void ContinueAction()
        {
            Debug.Log("Loading most recent");
            _characterService.LoadMostRecentSave();
            // A non-legacy character that is awaiting choices goes to the death choice instead of
            // straight into the game.
            if (!_characterService.CurrentCharacter.LegacyMode && _characterService.CurrentCharacter.AwaitingChoices)
            {
                // last character died, ask whether to end gracefully & pick legacy, or to immediately continue
                PresentDeathChoice();
            }
            else
            {
                MoveToNextScene();
            }
        }

        /// <summary>
        /// The menu is torn down before the game scene loads, and TitleScreen is then cleared so
        /// the gamepad selection callbacks stop acting.
        /// </summary>
        private void MoveToNextScene()
        {
            DestroyTitleScreen();
            SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive);
            _gameState.TitleScreen = false;
        }

        /// <summary>
        /// Saves the current character with true before leaving the title screen.
        /// </summary>
        public void NewGame()
        {
            _characterService.Save(true);
            MoveToNextScene();
        }

        /// <summary>
        /// Passes Show as the callback for the options menu, so the title menu reappears after it.
        /// </summary>
        private void GoToOptionsMenu()
        {
            Hide();
            _optionsMenu.Show(() => Show());
        }

        /// <summary>
        /// Setting _creditsOpen lets the key handlers from InitTitleScreen close the credits or
        /// change their speed.
        /// </summary>
        private void GoToCredits()
        {
            Hide();
            _credits.Show(() => Show());
            _creditsOpen = true;
            _gameState.ViewingCredits = true;
        }

        private void CreateNewGameFromTitleScreen()
        {
            // create the new game flow from the main title screen - no legacy character recorded
            _legacyCharacter = null;
            GoToCreateNewGame();
        }

        /// <summary>
        /// Skips the mode-choice screen and reuses the dead character's own LegacyMode.
        /// </summary>
        public void CreateNewGameFromLegacyScreen(SkylessCharacter legacyCharacter)
        {
            // opted for a legacy game after death - set up the legacy/merciful modes accordingly
            _legacyMode = legacyCharacter.LegacyMode;
            _legacyCharacter = legacyCharacter;
            CreateNewGameMode(_legacyMode);

        }

        /// <summary>
        /// Builds the Legacy/Merciful choice screen over the hidden menu; each choice calls
        /// CreateNewGameMode with its flag.
        /// </summary>
        public void GoToCreateNewGame()
        {
            // A player without a legacy induced via the extra choices at the legacy screen will land here
            _legacyMode = false;
            Hide();
            INewGamePresenter presenter = _newGamePresenterFactory.Create(Director.TitleScreen, string.Empty);
            // ask the player if they'd like to create a legacy character
            presenter.Initialise("开始新的游戏", "死亡之后只能以新的船长继续。", "死亡之后可以重新载入，或以新的船长继续。.", "- OR -");
            _newGamePres = presenter;
            _newGameBackBtn = _buttonFactory.Create(_newGamePres.FooterObject);
            // Back crossfades into ReturnFromNewGame, and the runtime back action set below calls
            // it directly.
            _newGameBackBtn.WhenClickButton.Subscribe(x => Director.Crossfade(FadeTimes.Medium, ReturnFromNewGame));
            _newGameBackBtn.ButtonText = "返回";
            SetNewGameBackButtonActivity();
            // Both transitions call SetNewGameBackButtonActivity, which shows Back only while no
            // gamepad is active.
            _newGameBackDisposables.Add(_gameState.GamepadActive.Where(x => x == true).Subscribe(y => SetNewGameBackButtonActivity()));
            _newGameBackDisposables.Add(_gameState.GamepadActive.Where(x => x == false).Subscribe(y => SetNewGameBackButtonActivity()));
            _runtimeInputHandler.SetBackAction(ReturnFromNewGame);
            // create the buttons at the bottom of the screen to allow a player to opt for legacy mode or not
            IMenuButtonPresenter createLegacyButton = _buttonFactory.Create(_newGamePres.LegacyButtonContainer);
            createLegacyButton.WhenClickButton.Subscribe(x => CreateNewGameMode(true));
            createLegacyButton.ButtonText = "遗产战役";
            IMenuButtonPresenter createMercifulButton = _buttonFactory.Create(_newGamePres.MercifulButtonContainer);
            createMercifulButton.WhenClickButton.Subscribe(x => CreateNewGameMode(false));
            createMercifulButton.ButtonText = "仁慈战役";
            _runtimeInputHandler.SetFirstSelected(createLegacyButton.Trans.gameObject);

            // Explicit navigation: Legacy and Merciful link left and right, both move down to
            // Back, and Back moves up to Legacy only.
            Navigation legacyNav = createLegacyButton.Button.navigation;
            legacyNav.mode = Navigation.Mode.Explicit;
            legacyNav.selectOnRight = createMercifulButton.Button;
            legacyNav.selectOnDown = _newGameBackBtn.Button;
            createLegacyButton.Button.navigation = legacyNav;

            Navigation mercifulNav = createMercifulButton.Button.navigation;
            mercifulNav.mode = Navigation.Mode.Explicit;
            mercifulNav.selectOnLeft = createLegacyButton.Button;
            mercifulNav.selectOnDown = _newGameBackBtn.Button;
            createMercifulButton.Button.navigation = mercifulNav;

            Navigation backNav = _newGameBackBtn.Button.navigation;
            backNav.mode = Navigation.Mode.Explicit;
            backNav.selectOnUp = createLegacyButton.Button;
            _newGameBackBtn.Button.navigation = backNav;

            _gamepadNavService.CreateGamepadNavInfo(_newGamePres.FooterObject.gameObject.transform, false, false, true, true, false, true, false, false);
        }

        private void SetNewGameBackButtonActivity()
        {
            // Guarded by _newGameBtn, which CharacterCreation sets to null, so nothing is toggled
            // after creation begins.
            if (_gameState.TitleScreen && _newGameBtn != null)
            {
                _newGameBackBtn.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);
            }
        }

        private void CreateNewGameMode(bool legacy)
        {
            // record the user choice as to whether they'd like to start a new character via legacy mode
            _legacyMode = legacy;
            // get all scenes except UI so we can unload them in time for character creation
            _allScenes = new List<Scene>();
            // The scenes are captured before the character creation scene is loaded, so the new
            // scene is never in the list that gets unloaded.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    _allScenes.Add(scene);
                }
            }
            LoadRepos(CharacterCreation);
        }

        /// <summary>
        /// Disposes the Back subscriptions, destroys the choice screen and restores the menu.
        /// </summary>
        private void ReturnFromNewGame()
        {
            _newGameBackDisposables.Clear();
            _newGamePres.Destroy();
            Show();
        }

        #region LOAD GAME
        /// <summary>
        /// The scroll view must exist before CreateReturnButton uses its footer. Both lists are
        /// fresh before SetupSnippet fills them, and StorePanel receives them only after every
        /// snippet is added.
        /// </summary>
        private void LoadGame()
        {
            Hide();
            _scrollViewPresenter = _scrollViewPresenterFactory.Create(Director.TitleScreen, string.Empty);
            _firstLoadGameOption = false;
            CreateReturnButton();
            _loadGameButtons = new List<IMenuButtonPresenter>();
            _deleteLoadButtons = new List<IMenuButtonPresenter>();
            _saveSnippets.ForEach(x => SetupSnippet(x));
            _scrollViewPresenter.StorePanel(_deleteLoadButtons);
        }

        private void LoadChosenGame(string lineageFolder)
        {
            _lineageFolder = lineageFolder;
            // Stores the folder first, because CheckSave and the later load both read
            // _lineageFolder.
            CheckSave(FadeAndLoad);
        }

        private void FadeAndLoad()
        {
            Director.Crossfade(FadeTimes.Slow, LoadChosenGameAfterRepoLoad);
        }

        /// <summary>
        /// Stores the action so Regenerate can run it after Ok; only Ok is given a callback here. A
        /// non-numeric version part makes int.Parse throw a FormatException.
        /// </summary>
        private void CheckSave(Action action)
        {
            _alertAction = action;
            var snippet = _characterRepo.ReturnSnippet(_lineageFolder);
            var versionDigits = snippet.GameVersion.Split('.');
            // Saves are flagged when major.minor.patch, compared as a version, is at or below 1.0.3. For
            // example, "1.0.3" and "0.9.1" show the alert, while "1.0.4" and "1.1.0" load straight
            // away. A version with fewer than three dot-separated parts skips the alert entirely.
            if (versionDigits.Length >= 3 && new Version(int.Parse(versionDigits[0]), int.Parse(versionDigits[1]), int.Parse(versionDigits[2])) <= new Version(1, 0, 3))
            {
                Alerter.WithTwoButtons(string.Empty,
                    "Welcome to our updated procedural generation system! You can load from any existing save game, but please note that your map will now have regenerated, and you've been moved to the New Winchester starting area.",
                    "Ok", Regenerate, "Close");
            }
            else
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Regenerates the world for the stored folder, then runs the action that CheckSave
        /// deferred.
        /// </summary>
        private void Regenerate()
        {
            _characterRepo.RegenerateWorld(_lineageFolder);
            _alertAction.Invoke();
        }

        /// <summary>
        /// Loads the chosen folder and disposes the load list, then takes the same death-choice
        /// branch as ContinueAction.
        /// </summary>
        private void LoadChosenGameAfterRepoLoad()
        {
            _characterService.LoadSave(_lineageFolder);
            _scrollViewPresenter.Dispose();
            if (!_characterService.CurrentCharacter.LegacyMode && _characterService.CurrentCharacter.AwaitingChoices)
            {
                // last character died, ask whether to end gracefully & pick legacy, or to immediately continue
                PresentDeathChoice();
            }
            else
            {
                MoveToNextScene();
            }
        }

        /// <summary>
        /// Tears down the menu and clears TitleScreen before handing off, so gamepad callbacks stop
        /// acting; _deathController must have been stored beforehand.
        /// </summary>
        private void PresentDeathChoice()
        {
            // show the same choices as would be presented if the character had died while playing
            DestroyTitleScreen();
            _gameState.TitleScreen = false;
            _deathController.CreationScene();
        }

        /// <summary>
        /// The repository deletes by folder name, so the character passed in carries only
        /// LineageFolderName. The snippet presenter is disposed so the entry leaves the list.
        /// </summary>
        private void DeleteChosenGame(ISaveGamePresenter newSnippetObject, string lineageFolder, IMenuButtonPresenter loadButton)
        {
            _loadGameButtons.Remove(loadButton);
            _characterRepo.Delete(new SkylessCharacter { LineageFolderName = lineageFolder });
            newSnippetObject.Dispose();
        }

        /// <summary>
        /// An empty or null LegacyMode appends the merciful-mode label to the name; otherwise the
        /// LegacyMode text is appended directly. The save date uses the current culture. The avatar
        /// is replaced only when the repository returns one. The method returns null and is used
        /// inside ForEach.
        /// </summary>
        private Action SetupSnippet(SaveFileSnippet x)
        {
            ISaveGamePresenter saveController = _saveGameViewPresenterFactory.Create(_scrollViewPresenter.ContainerObject);
            string mode = string.Empty;
            if (string.IsNullOrEmpty(x.LegacyMode))
            {
                mode = "(仁慈模式)";
            }
            else
            {
                mode = x.LegacyMode;
            }
            saveController.InitSaveGameProperties(x.Name + mode, x.Location + ", " + x.Region, x.SavedOn.ToString(CultureInfo.CurrentCulture), x.GameVersion);
            Texture2D avatarImage = _characterRepo.ReturnAvatarImage(x.LineageFolderName);
            if (avatarImage != null)
            {
                saveController.Image.texture = avatarImage;
            }
            CreateSnippetButtons(saveController, x.LineageFolderName);
            return null;
        }

        /// <summary>
        /// Reloads the snippets so that saves deleted on this screen are not listed again.
        /// </summary>
        private void ReturnFromLoadGameScreen()
        {
            _scrollViewPresenter.Dispose();
            _saveSnippets = _characterRepo.EnsurePresenceOfSnippets();
            Show();
        }
        #endregion LOAD GAME

        /// <summary>
        /// Restores the menu and reselects Continue or New Game according to _continueSelected.
        /// When every save has been deleted, Continue and Load are disabled here.
        /// </summary>
        private void Show()
        {
            _titleScreenScript.AlphaNotesGO.SetActive(true);
            _titlePresenter.Trans.gameObject.SetActive(true);
            if (_continueSelected)
            {
                SetContinueAsFirstSelectable();
            }
            else
            {
                SetNewGameAsFirstSelectable();
            }
            if (_characterRepo.SaveFolderCount() <= 0)
            {
                _titleLoadAndContinueButtons.ForEach(x => x.SetInteractable(false));
            }
        }

        private void Hide()
        {
            _titleScreenScript.AlphaNotesGO.SetActive(false);
            _titlePresenter.Trans.gameObject.SetActive(false);
        }

        private void QuitApplication()
        {
            Application.Quit();
        }

        /// <summary>
        /// Disposes the gamepad and Back subscriptions, destroys the buttons and the menu, and
        /// replaces the credits list with an empty one so a later InitTitleScreen can add new
        /// handlers.
        /// </summary>
        public void DestroyTitleScreen()
        {
            _disposables.ForEach(x => x.Dispose());
            _newGameBackDisposables.Clear();
            if (_continueBtn != null)
            {
                _continueBtn.Destroy();
            }
            if (_newGameBtn != null)
            {
                _newGameBtn.Destroy();
            }
            if (_titlePresenter != null)
            {
                _titlePresenter.DestroyMenuScreen();
            }
            _titlePresenter = null;
            _creditsExit.ForEach(x => x.Dispose());
            _creditsExit = new List<IDisposable>();
        }
    }
}
