/*
 * Builds the HUD footer and keeps it in step with game state. DisplayFooter creates the presenter
 * and wires each button's click to a panel controller. It also adds hotkeys that pass through the
 * KeyPanelOpen guard, and it ties button interactability to CannotChangeStorylet. Every
 * subscription goes into _disposables, which is emptied on redisplay or by HideFooterObject. The
 * other public members and the engine and XP handlers use _footerPresenter, so DisplayFooter must
 * run first.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UniRx;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class FooterController : Controller, IFooterController
	{
		private readonly IPresenterFactory<IFooterPresenter> _footerPresenterFactory;
		private readonly IChartController _chartController;
		private readonly IHoldController _holdController;
		private readonly ICharacterProgressionController _charProgController;
		private readonly IPossessionsController _possessionsController;
		private readonly IProfileController _profileController;
		private readonly IJournalController _journalController;
		private readonly IOfficersController _officersController;
		private readonly IPauseMenuController _pauseMenuController;
		private readonly ICharacterObservable _characterObservable;
		private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
		private readonly ICharacterService _characterService;
		private readonly IGameState _gameState;
		private readonly IUnityTime _unityTime;
		private readonly IUIRedrawService _redrawService;
		private readonly IGamepadNavService _gamepadNavService;
		private readonly IRuntimeInputHandler _runtimeInputHandler;
		private readonly IPlayerInput _playerInput;
		private readonly IScoutService _scoutService;
		private readonly ICharacterProgressionService _characterProgressionService;
		private IFooterPresenter _footerPresenter;
		/// <summary>
		/// Holds every subscription made by DisplayFooter and SetupTriggerBind, so one
		/// DisposeOfObservables call stops all hotkeys, state watchers and button bindings
		/// together.
		/// </summary>
		private List<IDisposable> _disposables = new List<IDisposable>();
		
		public FooterController(
			IPresenterFactory<IFooterPresenter> footerPresenterFactory,
			IChartController chartController, 
			IHoldController holdController, 
			IPossessionsController possessionsController,
			IProfileController profileController, 
			IJournalController journalController, 
			IOfficersController officersController, 
			IPauseMenuController pauseMenuController,
			ICharacterObservable characterObservable, 
			IWellKnownQualityProvider wellKnownQualityProvider,
			ICharacterService characterService, 
			IGameState gameState, 
			IUnityTime unityTime,
			ICharacterProgressionController charProgressionController, 
			IUIRedrawService redrawService, 
			IGamepadNavService gamepadNavService, 
			IRuntimeInputHandler runtimeInputHandler,
			IPlayerInput playerInput,
			IScoutService scoutService,
			ICharacterProgressionService characterProgressionService)
		{
			_scoutService = scoutService;
			_characterProgressionService = characterProgressionService;
			_footerPresenterFactory = footerPresenterFactory;
			_pauseMenuController = pauseMenuController;
			_holdController = holdController;
			_possessionsController = possessionsController;
			_profileController = profileController;
			_journalController = journalController;
			_officersController = officersController;
			_chartController = chartController;
			_characterObservable = characterObservable;
			_wellKnownQualityProvider = wellKnownQualityProvider;
			_characterService = characterService;
			_gameState = gameState;
			_unityTime = unityTime;
			_charProgController = charProgressionController;
			_redrawService = redrawService;
			_gamepadNavService = gamepadNavService;
			_runtimeInputHandler = runtimeInputHandler;
			_playerInput = playerInput;
			// Hands this footer to the chart controller at construction, before DisplayFooter has
			// created any presenter.
			_chartController.SetFooter(this);
		}

		/// <summary>
		/// Runs the action only while none of the seven state flags is set; for example, a hotkey
		/// press does nothing while a gamepad is active. Button clicks call the controllers
		/// directly and skip this check.
		/// </summary>
		private void KeyPanelOpen(Action action)
		{
			if (!_gameState.InPauseMenu.Value 
			    && !_gameState.CannotChangeStorylet.Value 
			    && !_gameState.GamepadActive.Value
			    && !_gameState.InDebugScreen 
			    && !_gameState.InJettisonModal.Value
			    && !_gameState.InChart
			    && !_gameState.ChangingLocomotives)
			{
				action.Invoke();
			}
		}

		public void DisplayFooter()
		{
			// Drops the subscriptions left by an earlier DisplayFooter, so a second display does
			// not make each hotkey toggle its panel twice.
			if (_disposables.Count > 0)
			{
				DisposeOfObservables();
			}
			// The D-pad nav info built here under the notifications layer is destroyed again in
			// HideFooterObject.
			_gamepadNavService.CreateDpadNavInfo(Director.Notifications);
			_footerPresenter = _footerPresenterFactory.Create(Director.Footer.transform, string.Empty);
			_footerPresenter.HoldButton.SetOnClick(() =>
			{
				_holdController.Toggle();
			});
			// Each bound button gets two subscriptions that enable or disable it as
			// CannotChangeStorylet changes.
			SetupTriggerBind(_footerPresenter.HoldButton);
			// Hotkeys are picked by ControlOption from the shared key-down stream and go through
			// KeyPanelOpen, unlike the click handler above.
			_disposables.Add(_playerInput.WhenKeyDown.Where(x=>x.Option == ControlOption.HoldToggle).Subscribe(y =>
			{
				KeyPanelOpen(_holdController.Toggle);
			}));
			
			_footerPresenter.PossessionsButton.SetOnClick(() =>
			{
				_possessionsController.Toggle();
			});
			SetupTriggerBind(_footerPresenter.PossessionsButton);
			_disposables.Add(_playerInput.WhenKeyDown.Where(x=>x.Option == ControlOption.PossessionsToggle).Subscribe(y =>
			{
				KeyPanelOpen(_possessionsController.Toggle);
			}));

			_footerPresenter.ProfileButton.SetOnClick(() =>
			{
				_profileController.Toggle();
			});
			SetupTriggerBind(_footerPresenter.ProfileButton);
			_disposables.Add(_playerInput.WhenKeyDown.Where(x=>x.Option == ControlOption.ProfileToggle).Subscribe(y =>
			{
				KeyPanelOpen(_profileController.Toggle);
			}));

			_footerPresenter.JournalButton.SetOnClick(() =>
			{
				_journalController.Toggle();
			});
			SetupTriggerBind(_footerPresenter.JournalButton);
			_disposables.Add(_playerInput.WhenKeyDown.Where(x=>x.Option == ControlOption.JournalToggle).Subscribe(y =>
			{
				KeyPanelOpen(_journalController.Toggle);
			}));

			_footerPresenter.ChartButton.SetOnClick(() =>
			{
				_chartController.ToggleChart();
			});
			// The chart button has no hotkey subscription here: the ship answers the chart's key.
			SetupTriggerBind(_footerPresenter.ChartButton);

			// The scout's key is the ship's too.
			_footerPresenter.ScoutButton.SetOnClick(_scoutService.LaunchScout);
			SetupTriggerBind(_footerPresenter.ScoutButton);
			
			_footerPresenter.OfficersButton.SetOnClick(() =>
			{
				_officersController.Toggle();
			});
			SetupTriggerBind(_footerPresenter.OfficersButton);
			_disposables.Add(_playerInput.WhenKeyDown.Where(x=>x.Option == ControlOption.OfficersToggle).Subscribe(y =>
			{
				KeyPanelOpen(_officersController.Toggle);
			}));
			
			// The menu button gets no trigger bind and no hotkey here, so it stays clickable while
			// the storylet is locked.
			_footerPresenter.MenuButton.SetOnClick(() =>
			{
				_pauseMenuController.PauseLogic();
			});
			_disposables.Add(_gameState.InJettisonModal.Where(x=>!x).Subscribe(y =>
			{
				_redrawService.UiRedraw();
			}));
			// Going back to the title screen runs HideFooterObject, which also disposes this very
			// subscription.
			_disposables.Add(_gameState.ReturningToTitleScreen.Where(x=>x).Subscribe(y =>
			{
				HideFooterObject();
			}));
			// After a legacy, the progression panel opens only when the effective LevelSpend is
			// below Level. With Level 5 and LevelSpend 3 it opens; with both at 5 it does not. The
			// flag is cleared either way, so this check happens once.
			if (_gameState.ReturningFromLegacy)
			{
				if (_characterService.CurrentCharacter
					    .GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend()) <
				    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()))
				{
					_charProgController.Toggle(this);
				}
				_gameState.ReturningFromLegacy = false;
			}
			_runtimeInputHandler.SetBottomObj(_footerPresenter.HoldButton.gameObject);
			_footerPresenter.SetupTooltips();
			// The XP bar shows the way through the current level.
			UpdateXPBar();
			// The bar is drawn once above and then redrawn on each change to current experience.
			_disposables.Add(_characterObservable.WhenCurrentExpChange.Subscribe(x => UpdateXPBar()));
			_disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.EngineProblems(), EngineProblems));
		}

		/// <summary>
		/// Level 1 plays the warning animation and halves the heat bar, and level 0 restores both;
		/// any other level changes nothing. SetValueAndForceNotify makes subscribers hear the value
		/// even when it is unchanged.
		/// </summary>
		private void EngineProblems(CharacterQPossession characterQPossession)
		{
			if (characterQPossession.Level == 1)
			{
				_footerPresenter.EngineProblemsAnimator.Play("EngineWarning");
				_gameState.HeatBarHalved.SetValueAndForceNotify(true);
			}

			if (characterQPossession.Level == 0)
			{
				_footerPresenter.EngineProblemsAnimator.Play("EngineNormal");
				_gameState.HeatBarHalved.SetValueAndForceNotify(false);
			}
		}

		/// <summary>
		/// Fills the bar with progress divided by the experience needed, so 30 of 120 gives 0.25.
		/// The float cast keeps integer division from rounding that to 0, and a requirement of 0
		/// shows a full bar instead of dividing by zero.
		/// </summary>
		private void UpdateXPBar()
		{
			var required = _characterProgressionService.ExpRequiredForNextLevel();
			_footerPresenter.XPBar.value = required == 0 ? 1f : (float)_characterProgressionService.ProgressThroughCurrLevel() / required;
		}

		public void DisplayProgressionAfterLegacy()
		{
			_charProgController.Toggle(this);
		}

		/// <summary>
		/// Unlike SoftHideFooter, which only hides the UI object, this destroys the presenter and
		/// ends all subscriptions, so hotkeys stay dead until DisplayFooter runs again.
		/// </summary>
		public void HideFooterObject()
		{
			_gamepadNavService.DestroyDpadNavInfo();
			DisposeOfObservables();
			_footerPresenter.Destroy();
		}

		public void ShowFooterObject()
		{
			_footerPresenter.ShowFooterUIObject();
		}

		public void SoftHideFooter()
		{
			_footerPresenter.HideFooterUIObject();
		}

		/// <summary>
		/// The two filtered subscriptions mirror CannotChangeStorylet onto the button: true makes
		/// it non-interactable, and false makes it interactable again.
		/// </summary>
		private void SetupTriggerBind(Button footerButton)
		{
			_disposables.Add(_gameState.CannotChangeStorylet.Where(x => x).Subscribe(y =>
			{
				footerButton.interactable = false;
			}));
			_disposables.Add(_gameState.CannotChangeStorylet.Where(x => !x).Subscribe(y =>
			{
				footerButton.interactable = true;
			}));
		}

		/// <summary>
		/// Replaces the list rather than clearing it, which leaves _disposables empty for the next
		/// DisplayFooter.
		/// </summary>
		private void DisposeOfObservables()
		{
			foreach (var disposable in _disposables)
			{
				disposable.Dispose();
			}
			_disposables = new List<IDisposable>();
		}

		/// <summary>
		/// Both chart notification methods pass a number to the chart button and need a displayed
		/// footer presenter.
		/// </summary>
		public void ChartNotificationAdd(int number)
		{
			_footerPresenter.ChartButton.UpdateNotification(number);
		}

		public void ChartNotificationSet(int number)
		{
			_footerPresenter.ChartButton.SetNotification(number);
		}
	}
}
