/*
 * Runs the in-game pause menu: the pause key or a back press either hands control to the current
 * back callback or toggles the menu open and shut. While the menu is open, the game-state flags,
 * the selection and back action captured beforehand, and the list of subscriptions stay shared
 * across PauseLogic, Resume and TitleScreen. Opening builds the menu and its buttons in a fixed
 * order. Closing restores the captured selection and back action and tears the menu down. The
 * other exits are the options screen, which calls Show to come back, a return to the title scene
 * that reloads scenes, and a faded application quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using ModestTree;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class PauseMenuController : Controller, IPauseMenuController
    {
        private IGenericMenu _menuPresenter;
        private readonly IPresenterFactory<IGamepadNavInfoPresenter> _gamepadNavPresenterFactory;
        private readonly IPresenterFactory<IGenericMenu> _menuPresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _menuButtonPresenterFactory;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IOptionsMenuController _optionsMenu;
        private readonly ICharacterService _characterService;
        private IPlayerInput _playerInput;
        private readonly IGameState _gameState;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IUIDirector _uiDirector;

        private const string TITLE_SCREEN = "Title Screen";
        /// <summary>
        /// Set when the menu opens over a game that something else had already paused, so closing
        /// the menu leaves GamePaused as it found it.
        /// </summary>
        private bool _preventUnpausing;
        private bool _inOptionsMenu;
        private bool _quitting;
        private IGamepadNavInfoPresenter _navButton;
        private Button _resumeBtn;
        private Button _optionsBtn;
        private Button _returnBtn;
        private Button _quitBtn;
        /// <summary>
        /// Holds the gamepad-hint subscriptions of the current menu instance; each teardown path
        /// disposes them.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Selection and back action in effect before the menu opened; Resume puts them back and
        /// then clears them.
        /// </summary>
        private GameObject _previouslySelected;
        private System.Action _previousBackAction;
        public PauseMenuController(
            IPresenterFactory<IGenericMenu> menuPresenterFactory,
            IPresenterFactory<IGamepadNavInfoPresenter> gamepadNavPresenterFactory,
            IPresenterFactory<IMenuButtonPresenter> menuButtonPresenterFactory,
            IRuntimeInputHandler runtimeInputHandler,
            IPlayerInput playerInput,
            IGameState gameState,
            IOptionsMenuController optionsMenu,
            ICharacterService characterService,
            IUIDirector uiDirector,
            IMusicService musicService,
            ISFXService sfxService
            )
        {
            _menuPresenterFactory = menuPresenterFactory;
            _gamepadNavPresenterFactory = gamepadNavPresenterFactory;
            _menuButtonPresenterFactory = menuButtonPresenterFactory;
            _runtimeInputHandler = runtimeInputHandler;
            _playerInput = playerInput;
            _gameState = gameState;
            _optionsMenu = optionsMenu;
            // Resets the shared pause-menu flag so toggling in PauseLogic starts from closed.
            _gameState.InPauseMenu.Value = false;
            _preventUnpausing = false;
            _inOptionsMenu = false;
            _quitting = false;
            _musicService = musicService;
            _sfxService = sfxService;
            _uiDirector = uiDirector;

            _characterService = characterService;
            InitKeybindings();
        }
        void InitKeybindings()
        {
            //keymap actions
            _playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.Pause)
                .Subscribe(y => {
                    //backaction - pausemenu might be in titlescreen
                    PauseCalled();
                });
        }

        /// <summary>
        /// When storylet changes are not blocked, or character progression is showing, and a panel
        /// is open outside the pause menu or a chart, progression or options view is active, the
        /// press is treated as "back" via the handler's callback. Otherwise it toggles the pause
        /// menu.
        /// </summary>
        public void PauseCalled()
        {
            //only reject pausing if characterprogression trying to pop off the panel but not as it opens.
            if ((!_gameState.CannotChangeStorylet.Value || _gameState.InCharacterProgression.Value) &&
                ((!Director.PanelsEmpty() && !_gameState.InPauseMenu.Value) ||
                 (_gameState.InChart || _gameState.InCharacterProgression.Value || _inOptionsMenu)))
            {
                Debug.Log("Call it");
                _runtimeInputHandler.CallBack();
            }
            else
            {
                PauseLogic();
            }
        }

        public void PauseLogic()
        {
            // Pause input is ignored in any of these states, including the options screen and a
            // return to the title already under way.
            if (_inOptionsMenu ||
                _gameState.InDeathScreen ||
                _gameState.InModal ||
                _gameState.TitleScreen ||
                _gameState.InJettisonModal.Value ||
                _gameState.Fading ||
                _gameState.ReturningToTitleScreen.Value)
            {
                return;
            }
            if (!_gameState.InPauseMenu.Value)
            {
                // If the game was already paused by something else, the menu does not pause it
                // again and remembers not to unpause on close.
                if (!_gameState.GamePaused.Value)
                {
                    _gameState.GamePaused.SetValueAndForceNotify(true);
                }
                else
                {
                    _preventUnpausing = true;
                }
                // Captured before the menu replaces the selection and back action, so Resume can
                // restore them.
                _previouslySelected = EventSystem.current.currentSelectedGameObject;
                _previousBackAction = _runtimeInputHandler.ReturnBackAction();
                InitPauseMenuScreen();
            }
            else
            {
                // Closing path: GamePaused is cleared only when this menu set it.
                if (_preventUnpausing)
                {
                    Resume();
                    _preventUnpausing = false;
                }
                else
                {
                    _gameState.GamePaused.SetValueAndForceNotify(false);
                    Resume();
                }
            }
            // Flipped last, so InPauseMenu is still false while InitPauseMenuScreen builds the
            // menu.
            _gameState.InPauseMenu.Value = !_gameState.InPauseMenu.Value;
        }

        public void InitPauseMenuScreen()
        {
            _menuPresenter = _menuPresenterFactory.Create(Director.TitleScreen, string.Empty);
            _menuPresenter.Init("主菜单");
            // Order matters: each later button maps vertical navigation from the one created
            // before it, so resume must exist before options, options before return, and return
            // before quit.
            CreateResumeButton();
            CreateOptionsButton();
            CreateReturnToTitleScreenButton();
            CreateQuitButton();
            CreateGamepadNavInfo();
        }

        private void CreateGamepadNavInfo()
        {
            _navButton = _gamepadNavPresenterFactory.Create(_menuPresenter.ButtonContainer);
            _navButton.Init(true, false, false, true, false, true);
            SetGamepadNavActivity();
            // The two filtered subscriptions together react to both true and false values of
            // GamepadActive. They are kept in _disposables so closing the menu stops them.
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => {
                SetGamepadNavActivity();
            }));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => {
                SetGamepadNavActivity();
            }));
        }

        private void SetGamepadNavActivity()
        {
            // While the menu is being built InPauseMenu is still false, so this call does nothing
            // then. Only later GamepadActive changes show or hide the hint.
            if (_gameState.InPauseMenu.Value)
            { 
                _navButton.Trans.gameObject.SetActive(_gameState.GamepadActive.Value);
            }
        }

        private void CreateOptionsButton()
        {
            IMenuButtonPresenter optionsPresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);
            optionsPresenter.WhenClickButton.Subscribe(x => GoToOptionsMenu());
            optionsPresenter.ButtonText = "选项";
            _optionsBtn = optionsPresenter.Button;
            _runtimeInputHandler.MapVerticalNavigation(_resumeBtn, _optionsBtn);
        }

        private void GoToOptionsMenu()
        {
            // Setting this flag makes PauseCalled route input to the back callback and PauseLogic
            // ignore it until Show clears it.
            _inOptionsMenu = true;
            Hide();
            // Show is passed as the callback so leaving options re-enables this menu.
            _optionsMenu.Show(Show);
        }
        private void CreateResumeButton()
        {
            IMenuButtonPresenter resumePresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);
            // The resume button reuses the pause entry point, so clicking it closes the menu the
            // same way the pause key does.
            resumePresenter.WhenClickButton.Subscribe(x => PauseCalled());
            resumePresenter.ButtonText = "回到游戏";
            _runtimeInputHandler.SetFirstSelected(resumePresenter.Trans.gameObject);
            // While the menu is open, back presses go to PauseCalled. Resume later restores
            // whatever back action was captured on open.
            _runtimeInputHandler.SetBackAction(PauseCalled);
            Navigation nav = resumePresenter.Button.navigation;
            // Explicit mode lets MapVerticalNavigation wire up and down links by hand rather than
            // Unity choosing neighbours automatically.
            nav.mode = Navigation.Mode.Explicit;
            resumePresenter.Button.navigation = nav;
            _resumeBtn = resumePresenter.Button;
        }
        private void CreateReturnToTitleScreenButton()
        {
            IMenuButtonPresenter returnPresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);
            // Confirming the dialog calls TitleScreen; the second button just dismisses it.
            returnPresenter.WhenClickButton.Subscribe(x => Alerter.WithTwoButtons("返回标题界面", "现在离开游戏会放弃自上次保存后的进度。确定要退出吗?", "是", TitleScreen, "否"));
            returnPresenter.ButtonText = "返回到标题界面";
            _returnBtn = returnPresenter.Button;
            _runtimeInputHandler.MapVerticalNavigation(_optionsBtn, _returnBtn);
        }

        private void CreateQuitButton()
        {
            // Disposes subscriptions left from an earlier menu instance before
            // CreateGamepadNavInfo adds new ones.
            _disposables.ForEach(x => x.Dispose());
            IMenuButtonPresenter quitPresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer);
            quitPresenter.WhenClickButton.Subscribe(x => SaveThenQuit());
            quitPresenter.ButtonText = "退出";
            _quitBtn = quitPresenter.Button;
            _runtimeInputHandler.MapVerticalNavigation(_returnBtn, _quitBtn);
        }

        private void SaveThenQuit()
        {
            // Guards against repeated clicks starting several fade-and-quit coroutines.
            if (_quitting)
            {
                return;
            }
            // Saves only while docked and with no event in progress; otherwise the game quits
            // without saving.
            if(_gameState.IsDocked.Value && _characterService.CurrentCharacter.AtEvent == null)
            {
                _characterService.Save();
            }
            _quitting = true;
            Observable.FromCoroutine(Quit).Subscribe();
        }

        IEnumerator Quit()
        {
            var waiting = true;
            float counter = 0.0f;
            // The wait runs on unscaled time, so it advances even if Time.timeScale is zero while
            // paused. Quitting at 3.9 s lets the 4 s fade nearly finish: at 60 fps that is about
            // 234 frames of roughly 0.0167 s.
            _uiDirector.FadeToBlack(4f);
            while (waiting)
            {
                counter += Time.unscaledDeltaTime;
                if (counter >= 3.9f)
                {
                    waiting = false;
                }
                yield return null;
            }
            _quitting = false;
            Application.Quit();
        }

        void Resume()
        {
            // Restores only the values captured on open; null ones leave the handler's current
            // settings as they are.
            if (_previouslySelected != null)
            {
                _runtimeInputHandler.SetFirstSelected(_previouslySelected);
            }
            if (_previousBackAction != null)
            {
                _runtimeInputHandler.SetBackAction(_previousBackAction);
            }
            _previouslySelected = null;
            _previousBackAction = null;
            _disposables.ForEach(x => x.Dispose());
            // Disposing the subscriptions before destroying the presenter stops any later
            // GamepadActive change from touching the destroyed hint.
            _menuPresenter.Destroy();
        }

        public void TitleScreen()
        {
            // Both audio stops take the same 1.0 argument as the scene swap begins.
            _sfxService.StopAtmosphere(1.0f);
            _musicService.StopMusic(1.0f);
            //clear current overlies
            Director.ClearPanel(PanelOrder.Primary);
            Director.ClearPanel(PanelOrder.Secondary);
            //clean up
            _disposables.ForEach(x => x.Dispose());
            _menuPresenter.Dispose();
            // Setting this makes PauseLogic ignore pause input during the transition.
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
            _gameState.GamePaused.SetValueAndForceNotify(false);
            //change state
            Resume();
            // PauseLogic is bypassed on this path, so the menu flag is flipped here to mark the
            // menu closed.
            _gameState.InPauseMenu.Value = !_gameState.InPauseMenu.Value;
            var sceneCount = SceneManager.sceneCount;
            var toBeDeleted = new List<Scene>();
            // Scenes are collected first and unloaded afterwards, because unloading while indexing
            // by GetSceneAt would shift the indices. Only the scene named "UI" is kept.
            for (int i = 0; i < sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    toBeDeleted.Add(scene);
                }

            }

            foreach (var scene in toBeDeleted)
            {
                SceneManager.UnloadSceneAsync(scene);
            }
            // Additive load keeps the retained UI scene alongside the newly loaded title scene.
            SceneManager.LoadSceneAsync(TITLE_SCREEN, LoadSceneMode.Additive);
        }

        void Hide()
        {
            // Only deactivates the menu object, so the presenter and its buttons survive for Show
            // to re-enable.
            _menuPresenter.Trans.gameObject.SetActive(false);
        }

        void Show()
        {
            _inOptionsMenu = false;
            _menuPresenter.Trans.gameObject.SetActive(true);
            if (_resumeBtn != null)
            {
                _runtimeInputHandler.SetFirstSelected(_resumeBtn.gameObject);
            }
            // The options screen may have replaced the back action, so it is pointed back at
            // PauseCalled along with the resume selection.
            _runtimeInputHandler.SetBackAction(PauseCalled);
        }
    }
}
