/*
 * Builds an options menu with four entries (audio, graphics, controls and back) plus a gamepad
 * hint, and swaps it for one submenu at a time. Show must run first: it creates the overview menu
 * and its buttons in a fixed order, because each button's vertical navigation is mapped to the
 * button created just before it. Picking an entry hides the overview and clears the back action,
 * and each submenu supplies its own way back, which destroys the submenu, reactivates the overview
 * and restores Hide as the back action. Setting changes go straight to the preferences service,
 * the audio services or Director. Hide disposes the gamepad subscriptions, destroys the overview
 * and calls the exit callback.
 */
using System;
using System.Collections.Generic;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class OptionsMenuController : Controller, IOptionsMenuController
    {
        private readonly IPresenterFactory<IGamepadNavInfoPresenter> _gamepadNavPresenterFactory;
        private readonly IPresenterFactory<IGenericMenu> _menuFactory;
        private readonly IPresenterFactory<IControlsPresenter> _controlsFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<ISliderFieldPresenter> _sliderFactory;
        private readonly IPresenterFactory<IDropdownField> _dropdownFactory;
        private readonly IPresenterFactory<IToggleField> _toggleFactory;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IPreferencesService _preferences;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IConfiguration _config;
        private readonly IGameState _gameState;
        private readonly ILogger _logger;
        private Action _menuCallbackAction;
        private Action _exitCallback;
        /// <summary>
        /// Top-level menu built in Show. It is deactivated, not destroyed, while a submenu is open,
        /// so its buttons and navigation survive the round trip.
        /// </summary>
        private IGenericMenu _overview;
        private IDropdownField _qualityDropdownField;
        private IDropdownField _resolutionDropdownField;
        /// <summary>
        /// Resolution strings such as "1920x1080", rebuilt by SetupResolutionList each time the
        /// graphics submenu opens. SetResolution indexes into this array with the dropdown index,
        /// so both must stay in the same order.
        /// </summary>
        private String[] _resolutions;
        private IControlsPresenter _controlsView;
        private ISliderFieldPresenter _uiScaleSliderPres;
        private ISliderFieldPresenter _fontScaleSliderPres;
        private IToggleField _parallaxToggle;
        private IToggleField _fullscreenToggle;
        private IMenuButtonPresenter _backButton;
        private IMenuButtonPresenter _audioButton;
        private IMenuButtonPresenter _genericBackButton;
        /// <summary>
        /// The audio or graphics submenu currently shown, remembered so the back action can destroy
        /// it later.
        /// </summary>
        private IGenericMenu _backButtonViewToHide;
        private IGamepadNavInfoPresenter _navButton;
        private Button _graphicsBtn;
        private Button _controlsBtn;
        /// <summary>
        /// Holds only the GamepadActive subscriptions. Hide disposes them so the visibility
        /// callbacks stop touching destroyed objects.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>(); 

        public OptionsMenuController(IPresenterFactory<IGamepadNavInfoPresenter> gamepadNavPresenterFactory, IPresenterFactory<IGenericMenu> menuFactory, 
            IPresenterFactory<IMenuButtonPresenter> buttonFactory, IPresenterFactory<ISliderFieldPresenter> sliderFactory, 
            IPresenterFactory<IControlsPresenter> controlsFactory, IPresenterFactory<IDropdownField> dropdownFactory, 
            IPresenterFactory<IToggleField> toggleFactory, IRuntimeInputHandler runtimeInputHandler, IPreferencesService preferences, 
            IMusicService musicService, ISFXService sfxService, IConfiguration config, IGameState gameState, ILogger logger)
        {
            _gamepadNavPresenterFactory = gamepadNavPresenterFactory;
            _menuFactory = menuFactory;
            _controlsFactory = controlsFactory;
            _buttonFactory = buttonFactory;
            _sliderFactory = sliderFactory;
            _dropdownFactory = dropdownFactory;
            _toggleFactory = toggleFactory;
            _runtimeInputHandler = runtimeInputHandler;
            _preferences = preferences;
            _musicService = musicService;
            _sfxService = sfxService;
            _config = config;
            _gameState = gameState;
            _logger = logger;
        }

        /// <summary>
        /// The call order below matters. Each Create* call after the audio button reads the Button
        /// field set by the previous one to map vertical navigation, so reordering them would pass
        /// null or stale selectables.
        /// </summary>
        public void Show(Action exitCallback)
        {
            _exitCallback = exitCallback;
            _overview = _menuFactory.Create(Director.TitleScreen, String.Empty);
            _overview.Init("选项", true);
            CreateAudioButton();
            CreateGraphicsButton();
            CreateControlsButton();
            CreateBackButton();
            CreateGamepadNavInfo();
        }

        private void CreateAudioButton()
        {
            _audioButton = _buttonFactory.Create(_overview.ButtonContainer, String.Empty);
            _audioButton.WhenClickButton.Subscribe(x =>
            {
                ShowAudioOptions();
            });
            _audioButton.ButtonText = "声音";
            // Makes the first entry the initial selection, so gamepad or keyboard users start at
            // the top of the list.
            _runtimeInputHandler.SetFirstSelected(_audioButton.Trans.gameObject);
            var nav = _audioButton.Button.navigation;
            // Explicit mode stops automatic navigation from picking neighbours. Up and down then
            // follow only the pairs given to MapVerticalNavigation by the later buttons.
            nav.mode = Navigation.Mode.Explicit;
            _audioButton.Button.navigation = nav;
        }

        private void CreateGraphicsButton()
        {
            var graphicsBtn = _buttonFactory.Create(_overview.ButtonContainer, String.Empty);
            graphicsBtn.WhenClickButton.Subscribe(x =>
            {
                ShowGraphicsOptions();
            });
            graphicsBtn.ButtonText = "图像";
            _graphicsBtn = graphicsBtn.Button;

            _runtimeInputHandler.MapVerticalNavigation(_audioButton.Button,  _graphicsBtn);
        }

        private void CreateControlsButton()
        {
            var controlsBtn = _buttonFactory.Create(_overview.ButtonContainer, String.Empty);
            controlsBtn.WhenClickButton.Subscribe(x =>
            {
                ShowControlsOptions();
            });
            controlsBtn.ButtonText = "控制";
            _controlsBtn = controlsBtn.Button;

            _runtimeInputHandler.MapVerticalNavigation(_graphicsBtn,  _controlsBtn);
        }

        private void CreateGamepadNavInfo()
        {
            _navButton = _gamepadNavPresenterFactory.Create(_overview.ButtonContainer, String.Empty);
            // Only the fourth and sixth flags are enabled. Their meaning is defined by the
            // presenter's Init.
            _navButton.Init(false, false, false, true, false, true, false, false);
            SetGamepadNavActivity();
            // The two filtered subscriptions together fire on every GamepadActive value. Each one
            // re-reads the current value, so the hint is shown only while a gamepad is active.
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y =>
            {
                SetGamepadNavActivity();
            }));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y =>
            {
                SetGamepadNavActivity();
            }));
        }

        private void SetGamepadNavActivity()
        {
            // Visibility mirrors the gamepad state exactly, the opposite of the on-screen back
            // buttons.
            _navButton.Trans.gameObject.SetActive(_gameState.GamepadActive.Value);
        }

        private void CreateBackButton()
        {
            _backButton = _buttonFactory.Create(_overview.ButtonContainer, String.Empty);
            _backButton.WhenClickButton.Subscribe(x =>
            {
                Hide();
            });
            _backButton.ButtonText = "返回";
            // The back button is visible only when no gamepad is active. With a gamepad, the back
            // action registered below does the same job.
            SetBackButtonActivity();
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y =>
            {
                SetBackButtonActivity();
            }));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y =>
            {
                SetBackButtonActivity();
            }));

            // Hide becomes the back action for the overview. Submenus replace it and ShowOptions
            // restores it.
            _runtimeInputHandler.SetBackAction(Hide);
            _runtimeInputHandler.MapVerticalNavigation(_controlsBtn, _backButton.Button);
        }

        private void SetBackButtonActivity()
        {
            // Guards against a presenter that is null or that reports itself equal to null, so the
            // subscriptions can fire without throwing.
            if (_backButton != null && !_backButton.Equals(null))
            {
                _backButton.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);
            }
        }

        /// <summary>
        /// Adds a back button to an audio or graphics submenu. Clicking it, or the back action,
        /// destroys that submenu and returns to the overview.
        /// </summary>
        private void CreateOptionsBackButton(IGenericMenu viewToHide)
        {
            _backButtonViewToHide = viewToHide;
            // A new button and a new pair of subscriptions are created each time a submenu opens.
            // _genericBackButton always points to the newest button.
            _genericBackButton = _buttonFactory.Create(viewToHide.ButtonContainer, String.Empty);
            _genericBackButton.WhenClickButton.Subscribe(x =>
            {
                ShowOptions(viewToHide);
            });
            _genericBackButton.ButtonText = "返回";
            SetGenericBackButtonActivity();
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y =>
            {
                SetGenericBackButtonActivity();
            }));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y =>
            {
                SetGenericBackButtonActivity();
            }));

            // Replaces the back action that HideOptions cleared, so the back input now leaves only
            // the submenu and not the whole options screen.
            _runtimeInputHandler.SetBackAction(GoBackFromGenericOptions);
        }

        private void GoBackFromGenericOptions()
        {
            Debug.Log("Back from generics");
            ShowOptions(_backButtonViewToHide);
            // Both the overload of ShowOptions called here and this line set Hide as the back
            // action. The end state is the same either way.
            _runtimeInputHandler.SetBackAction(Hide);
        }

        private void SetGenericBackButtonActivity()
        {
            if (_genericBackButton != null && !_genericBackButton.Equals(null))
            {
                _genericBackButton.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);
            }
        }

        private void CreateRestoreToDefaultButton(IGenericMenu viewToHide, Action restoreDefaults)
        {
            var btn = _buttonFactory.Create(viewToHide.ButtonContainer, String.Empty);
            btn.WhenClickButton.Subscribe(x => restoreDefaults());
            btn.ButtonText = "恢复默认";

            // Places the button below the font-scale slider, so _fontScaleSliderPres must already
            // exist. In this file only ShowGraphicsOptions calls this, after creating that slider.
            _runtimeInputHandler.MapVerticalNavigation(_fontScaleSliderPres.SliderProperty, btn.Button);
        }

        private void ShowAudioOptions()
        {
            HideOptions();

            var menu = _menuFactory.Create(Director.TitleScreen, String.Empty);
            menu.Init("声音", true);

            var musicVol = _sliderFactory.Create(menu.ButtonContainer, String.Empty);
            // Each slider runs from 0 to 1, starts at the stored preference and passes every
            // change to the service's SetAndSaveVolume.
            musicVol.Init("音乐音量", 0, 1, _preferences.MusicVol, _musicService.SetAndSaveVolume);

            var sfxVol = _sliderFactory.Create(menu.ButtonContainer, String.Empty);
            sfxVol.Init("音效音量", 0, 1, _preferences.SFXVol, _sfxService.SetAndSaveVolume);

            var environmentSFXVol = _sliderFactory.Create(menu.ButtonContainer, String.Empty);
            environmentSFXVol.Init("环境音效音量", 0, 1, _preferences.EnviromentVol, _sfxService.SetAndSaveEnviromentVolume);

            // Only the first two sliders are mapped to each other here. The third slider's
            // navigation is left to the selectable defaults.
            _runtimeInputHandler.MapVerticalNavigation(musicVol.SliderProperty, sfxVol.SliderProperty);
            _runtimeInputHandler.SetFirstSelected(musicVol.Slider);
            CreateOptionsBackButton(menu);
        }

        private void ShowControlsOptions()
        {
            HideOptions();
            // The controls view is created under Director.Trans rather than the title-screen
            // container, and it takes its own back callback instead of the generic back button.
            var menu = _controlsFactory.Create(Director.Trans, String.Empty);
            menu.Init("控制", BackFromControls);
            _controlsView = menu;
        }

        private void BackFromControls()
        {
            // Resolves to the IControlsPresenter overload because _controlsView has that static
            // type.
            ShowOptions(_controlsView);
            _runtimeInputHandler.SetBackAction(Hide);
        }

        private void ShowGraphicsOptions()
        {
            HideOptions();

            var menu = _menuFactory.Create(Director.TitleScreen, String.Empty);
            menu.Init("图像", true);

            var qualityDropdown = _dropdownFactory.Create(menu.ButtonContainer, String.Empty);
            // The dropdown lists Unity's quality level names and starts at the stored index. Its
            // options line up with QualitySettings.names, so the selected index is a quality level
            // index.
            qualityDropdown.Init("质量：", QualitySettings.names,
                _preferences.QualitySetting, SetQualitySettings);
            _qualityDropdownField = qualityDropdown;
            var nav = _qualityDropdownField.DropdownSelectable.navigation;
            nav.mode = Navigation.Mode.Explicit;
            _qualityDropdownField.DropdownSelectable.navigation = nav;

            // Must run before the resolution dropdown is created, because it fills _resolutions
            // and returns the starting index.
            var matchingIndex = SetupResolutionList();
            var resolutionDropdown = _dropdownFactory.Create(menu.ButtonContainer, String.Empty);
            resolutionDropdown.Init("分辨率：", _resolutions, matchingIndex, SetResolution);
            _resolutionDropdownField = resolutionDropdown;

            _runtimeInputHandler.MapVerticalNavigation(_qualityDropdownField.DropdownSelectable,  _resolutionDropdownField.DropdownSelectable);

            _fullscreenToggle = _toggleFactory.Create(menu.ButtonContainer, String.Empty);
            _fullscreenToggle.Init("全屏：", _preferences.FullscreenMode, SetFullScreen);
            _runtimeInputHandler.MapVerticalNavigation(resolutionDropdown.DropdownSelectable,  _fullscreenToggle.ToggleSelectable);

            // Clamps the stored UI scale before the slider reads it. updatePres is false because
            // the slider does not exist yet.
            CheckMaxUiScaleIsValid(false, 0f);
            _uiScaleSliderPres = _sliderFactory.Create(menu.ButtonContainer, String.Empty);
            // The lower bound is fixed. The upper bound comes from the preferences.
            _uiScaleSliderPres.Init("UI比例", DefaultPreferences.MinUIScale, 
                _preferences.ReturnMaxUiScale(0f), 
                _preferences.UIScale, Director.SetUIScale);
            _runtimeInputHandler.MapVerticalNavigation(_fullscreenToggle.ToggleSelectable,  _uiScaleSliderPres.SliderProperty);

            _fontScaleSliderPres = _sliderFactory.Create(menu.ButtonContainer, String.Empty);
            _fontScaleSliderPres.Init("字体比例", DefaultPreferences.MinFontScale,  DefaultPreferences.MaxFontScale, _preferences.FontSize, Director.SetFontScale);
            _runtimeInputHandler.MapVerticalNavigation(_uiScaleSliderPres.SliderProperty,  _fontScaleSliderPres.SliderProperty);

            CreateRestoreToDefaultButton(menu, RestoreDefaults);
            _runtimeInputHandler.SetFirstSelected(qualityDropdown.Dropdown);
            CreateOptionsBackButton(menu);
        }

        /// <summary>
        /// Resets all preferences. It then recomputes the UI-scale limit for the current screen
        /// height and pushes the new ranges and values into both sliders. Applying them to Director
        /// and refreshing the toggles keeps the visible widgets in line with the reset preferences.
        /// </summary>
        private void RestoreDefaults()
        {
            _preferences.RestoreDefaults();
            var maxScale = _preferences.ReturnMaxUiScale(Screen.height);
            _uiScaleSliderPres.UpdateSlider(maxScale, _preferences.UIScale);
            _fontScaleSliderPres.UpdateSlider(DefaultPreferences.MaxFontScale, _preferences.FontSize);
            Director.SetUIScale(_preferences.UIScale);
            Director.SetFontScale(_preferences.FontSize);
            // _parallaxToggle is never assigned in this class, so the null check keeps the reset
            // from throwing.
            if (_parallaxToggle != null)
            {
                _parallaxToggle.SetToggle(_preferences.ParallaxEnabled);
            }
            _fullscreenToggle.SetToggle(_preferences.FullscreenMode);
        }

        private void SetParallax(Boolean parallaxEnabled)
        {
            _preferences.ParallaxEnabled = parallaxEnabled;
        }
        private void SetFullScreen(Boolean isFullScreen)
        {
            _preferences.FullscreenMode = isFullScreen;
        }

        private void SetQualitySettings(int qualitySetting)
        {
            // Keeps the dropdown's shown index in step with the stored quality index.
            _qualityDropdownField.UpdateValueIndex(qualitySetting);
            _preferences.QualitySetting = qualitySetting;
        }

        private void SetResolution(int resolution)
        {
            _resolutionDropdownField.UpdateValueIndex(resolution);
            // Splits the "WxH" string on 'x'. For example, "1920x1080" gives width 1920 and height
            // 1080. The new Resolution sets only width and height, so its other fields keep their
            // defaults.
            var resString = _resolutions[resolution];
            var strWidth = resString.Split('x')[0];
            var strHeight = resString.Split('x')[1];

            var newRes = new Resolution {width = Convert.ToInt32(strWidth), height = Convert.ToInt32(strHeight)};
            _preferences.CurrentResolution = newRes;
            // A smaller height can lower the largest allowed UI scale, so the current scale is
            // clamped again and the slider's range is refreshed.
            CheckMaxUiScaleIsValid(true, Convert.ToInt32(strHeight));
        }

        /// <summary>
        /// Gets the largest UI scale for newHeight and lowers the stored scale if it exceeds that.
        /// For example, a stored 1.5 against a maximum of 1.2 becomes 1.2. It always applies the
        /// resulting scale to Director, and it resizes the slider only when asked and when the
        /// slider exists.
        /// </summary>
        private void CheckMaxUiScaleIsValid(bool updatePres, float newHeight)
        {
            var maxScale = _preferences.ReturnMaxUiScale(newHeight);
            if (_preferences.UIScale > maxScale)
            {
                Debug.Log("Saved scale was: " + _preferences.UIScale + " Max allowed is: " + maxScale);
                _preferences.UIScale = maxScale;
            }
            if (updatePres && _uiScaleSliderPres != null)
            {
                _uiScaleSliderPres.UpdateSlider(maxScale, _preferences.UIScale);
            }
            Director.SetUIScale(_preferences.UIScale);
        }

        /// <summary>
        /// Builds unique "WxH" strings from the available resolutions, skipping any below the
        /// configured minimum width or height, and returns the index of the stored resolution. For
        /// example, 800x600 (below the minimum), 1280x720, 1280x720 again and 1920x1080 (stored)
        /// give ["1280x720","1920x1080"] and index 1.
        /// </summary>
        private Int32 SetupResolutionList()
        {
            var resolutions = new List<String>();
            var matchingIndex = 0;
            var foundMatch = false;
            foreach (var res in _preferences.AvailableResolutions)
            {
                if (res.width < _config.MinResolution.x || res.height < _config.MinResolution.y)
                {
                    continue;
                }
                var resString = res.width + "x" + res.height;
                // Duplicate strings are skipped before the match test and before the index is
                // counted. This keeps matchingIndex aligned with the deduplicated list.
                if (!resolutions.Contains(resString))
                {
                    resolutions.Add(resString);
                    if (_preferences.MatchStoredResolution(res.width, res.height))
                    {
                        foundMatch = true;
                    }
                    else if (!foundMatch)
                    {
                        ++matchingIndex;
                    }
                }
            }

            _resolutions = resolutions.ToArray();
            // With no match, matchingIndex ends equal to the list length, one past the end, so it
            // falls back to the first entry. An empty list also gives 0.
            if (matchingIndex > _resolutions.Length - 1)
            {
                matchingIndex = 0;
            }
            return matchingIndex;
        }

        /// <summary>
        /// Ends the whole options screen. It is reached from the back button or from the back
        /// action while the overview is shown.
        /// </summary>
        public void Hide()
        {
            _disposables.ForEach(x => x.Dispose());
            _overview.Destroy();
            if (_exitCallback != null)
            {
                _exitCallback();
            }
        }

        /// <summary>
        /// Clearing the back action leaves the back input doing nothing until the submenu registers
        /// its own action.
        /// </summary>
        private void HideOptions()
        {
            _overview.Trans.gameObject.SetActive(false);
            _runtimeInputHandler.ClearBackAction();
        }

        /// <summary>
        /// Shared return path from a submenu: destroy it, reactivate the overview, reselect the
        /// first entry and restore Hide as the back action.
        /// </summary>
        private void ShowOptions(IGenericMenu viewToHide)
        {
            Debug.Log("show options");
            viewToHide.Destroy();
            _overview.Trans.gameObject.SetActive(true);
            _runtimeInputHandler.SetFirstSelected(_audioButton.Trans.gameObject);
            _runtimeInputHandler.SetBackAction(Hide);
        }

        /// <summary>
        /// Same steps as the IGenericMenu overload, applied to the controls view. Its only caller
        /// ignores the null it returns.
        /// </summary>
        private Action ShowOptions(IControlsPresenter viewToHide)
        {
            viewToHide.Destroy();
            _overview.Trans.gameObject.SetActive(true);
            _runtimeInputHandler.SetFirstSelected(_audioButton.Trans.gameObject);
            _runtimeInputHandler.SetBackAction(Hide);
            return null;
        }
    }
}
