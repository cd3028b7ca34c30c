/*
 * Runs the death screen and its three ways out. CreationScene is the entry point: it sets
 * InDeathScreen, and in legacy mode it hands straight to the legacy screen. Otherwise it unloads
 * every scene except "UI", loads the character creation scene additively, resets game state and
 * calls Init to build the screen. Init wires three buttons: quit marks the character and goes to
 * the title screen, restart reloads the latest save through the "Init Game" scene, and legacy
 * opens the legacy screen. Each of these exit routines clears InDeathScreen, and those that reach
 * the presenter destroy _deathPresenter, which Init creates.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.Death;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
	public class DeathInterstitialController : Controller, IDeathInterstitialController
	{
		#region Dependencies
		private readonly IPresenterFactory<IDeathInterstitialPresenter> _deathPresenterFactory;
		private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
		private readonly IPresenterFactory<IDeathChoicePresenter> _deathChoicePresenterFactory;
		private readonly IGameState _gameState;
		private readonly ISFXService _sfxService;
		private readonly IMusicService _musicService;
		private readonly ICharacterService _characterService;
		private readonly ILegacyScreenController _legacyScreenController;
		private readonly IRuntimeInputHandler _runtimeInputHandler;
		#endregion

		#region Private attributes
		private IDeathInterstitialPresenter _deathPresenter;
		/// <summary>
		/// Scene names passed to SceneManager.LoadSceneAsync, so they must match scene names known
		/// to the build.
		/// </summary>
		private const string TITLE_SCREEN = "Title Screen";
		private const string INIT_GAME = "Init Game";
		private const string CREATION_SCREEN = "CharacterCreation";
		#endregion

		public DeathInterstitialController(
			IPresenterFactory<IDeathInterstitialPresenter> deathPresenterFactory,
			IPresenterFactory<IMenuButtonPresenter> buttonFactory,
			IPresenterFactory<IDeathChoicePresenter> deathChoicePresenterFactory,
			IGameState gameState,
			ISFXService sfxService,
			IMusicService musicService,
			ICharacterService characterService,
			ILegacyScreenController legacyScreenController,
			IRuntimeInputHandler runtimeInputHandler)
		{
			_deathPresenterFactory = deathPresenterFactory;
			_buttonFactory = buttonFactory;
			_deathChoicePresenterFactory = deathChoicePresenterFactory;
			_gameState = gameState;
			_sfxService = sfxService;
			_musicService = musicService;
			_characterService = characterService;
			_legacyScreenController = legacyScreenController;
			_runtimeInputHandler = runtimeInputHandler;
		}

		#region Private methods

		/// <summary>
		/// Called only from CreationScene after the scene swap. The restart and legacy buttons
		/// start a crossfade directly. Quit goes through MarkCharacterDead, which records the death
		/// before starting its own crossfade.
		/// </summary>
		private void Init()
		{
			_sfxService.StopAtmosphere(1f);
			_musicService.PlayInterrupt(_musicService.TrackListing.Defeat, true);
			_deathPresenter = _deathPresenterFactory.Create(Director.TitleScreen, string.Empty);
			_deathPresenter.Init("The High Wilderness claims another");

			var quitButton = _buttonFactory.Create(_deathPresenter.FooterButton, string.Empty);
			quitButton.WhenClickButton.Subscribe(x => MarkCharacterDead());
			quitButton.ButtonText = "Quit to Title Screen";

			var restartChoice = _deathChoicePresenterFactory.Create(_deathPresenter.LeftContainer, string.Empty);
			var restartButton = _buttonFactory.Create(restartChoice.ButtonContainer, string.Empty);
			// The crossfade is given PrepareToContinue as its callback, so scene unloading and
			// save loading happen inside the fade.
			restartButton.WhenClickButton.Subscribe(x =>
				Director.Crossfade(Constants.FadeTimes.Slow, PrepareToContinue));
			restartButton.ButtonText = "Resume from last autosave";
			restartChoice.Init("It is not my time!", true, "death_screen_restart");

			var legacyChoice = _deathChoicePresenterFactory.Create(_deathPresenter.RightContainer, string.Empty);
			var legacyButton = _buttonFactory.Create(legacyChoice.ButtonContainer, string.Empty);
			legacyButton.WhenClickButton.Subscribe(x =>
				Director.Crossfade(Constants.FadeTimes.Medium, MoveToLegacy));
			legacyButton.ButtonText = "Pass on a legacy to a new captain";
			legacyChoice.Init("All things must end", true, "death_screen_legacy");

			// Selectable.navigation returns a Navigation struct, so each copy is edited and then
			// assigned back; editing it without the assignment would change nothing.
			var restartNavigation = restartButton.Button.navigation;
			// Explicit layout: restart and legacy sit side by side, both move down to quit, and
			// quit moves up to restart.
			restartNavigation.mode = Navigation.Mode.Explicit;
			restartNavigation.selectOnRight = legacyButton.Button;
			restartNavigation.selectOnDown = quitButton.Button;
			restartButton.Button.navigation = restartNavigation;

			var legacyNavigation = legacyButton.Button.navigation;
			legacyNavigation.mode = Navigation.Mode.Explicit;
			legacyNavigation.selectOnLeft = restartButton.Button;
			legacyNavigation.selectOnDown = quitButton.Button;
			legacyButton.Button.navigation = legacyNavigation;

			var quitNavigation = quitButton.Button.navigation;
			quitNavigation.mode = Navigation.Mode.Explicit;
			quitNavigation.selectOnUp = restartButton.Button;
			quitButton.Button.navigation = quitNavigation;

			// Gamepad focus starts on the restart button.
			_runtimeInputHandler.SetFirstSelected(restartButton.Button.gameObject);
			_runtimeInputHandler.SetBackAction(null);
		}

		private void MarkCharacterDead()
		{
			// The death is recorded under the current character's lineage folder before the fade
			// to the title screen begins.
			_characterService.MarkPlayerAtDeathScreen(_characterService.CurrentCharacter.LineageFolderName);
			Director.Crossfade(Constants.FadeTimes.Slow, ReturnToTitleScreen);
		}

		private void MoveToLegacy()
		{
			LoadLegacyScreen(true);
		}

		#endregion

		#region Public methods

		public void CreationScene()
		{
			_gameState.InDeathScreen = true;
			// A legacy-mode character skips the death screen. Init has not run, so the presenter
			// is not built here, and LoadLegacyScreen(false) lets the legacy controller set up its
			// own scene.
			if (_characterService.CurrentCharacter.LegacyMode)
			{
				LoadLegacyScreen(false);
				return;
			}
			_sfxService.StopAtmosphere(1f);
			// SetValueAndForceNotify notifies subscribers even when the value is unchanged. The
			// flag is raised for the duration of the scene swap and lowered again below.
			_gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);

			// The list is built before the creation scene is requested, so the new scene is never
			// in it; only the "UI" scene survives.
			var scenesToUnload = new List<Scene>();
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				var scene = SceneManager.GetSceneAt(i);
				if (scene.name != "UI")
				{
					scenesToUnload.Add(scene);
				}
			}
			SceneManager.LoadSceneAsync(CREATION_SCREEN, LoadSceneMode.Additive);
			scenesToUnload.ForEach(x => SceneManager.UnloadSceneAsync(x));

			// Restores normal game speed so the new scene does not inherit an earlier time scale.
			Time.timeScale = 1f;
			_gameState.InitGameStateReactiveProperties();
			_gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);
			Init();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// true comes from the legacy button, where the death screen is already shown over the
		/// creation scene, so the existing legacy screen is only shown. false comes from the
		/// legacy-mode path in CreationScene. The null check covers that path, where Init never
		/// created a presenter.
		/// </summary>
		private void LoadLegacyScreen(bool creationSceneExists)
		{
			if (_deathPresenter != null)
			{
				_deathPresenter.Destroy();
			}
			if (creationSceneExists)
			{
				_legacyScreenController.Show(false);
			}
			else
			{
				_legacyScreenController.CreationScene(false);
			}
			// As the other two ways out of the death screen do, this one leaves it.
			_gameState.InDeathScreen = false;
		}

		/// <summary>
		/// Order matters: the unload list is taken before the title scene load is issued, so the
		/// title scene is not unloaded with the rest.
		/// </summary>
		private void ReturnToTitleScreen()
		{
			_deathPresenter.Destroy();
			_gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
			UnloadScenes();
			SceneManager.LoadSceneAsync(TITLE_SCREEN, LoadSceneMode.Additive);
			_gameState.InDeathScreen = false;
		}

		/// <summary>
		/// Unloads first, so the game scene that ContinueFromLastSave loads is not caught by the
		/// unload.
		/// </summary>
		private void PrepareToContinue()
		{
			UnloadScenes();
			ContinueFromLastSave();
		}

		private void ContinueFromLastSave()
		{
			_gameState.GamePaused.SetValueAndForceNotify(false);
			_deathPresenter.Destroy();
			_gameState.InDeathScreen = false;
			_gameState.InitGameStateReactiveProperties();
			// TitleScreen is held true while the save is loaded and the "Init Game" load is
			// issued, then lowered again.
			_gameState.TitleScreen = true;
			_characterService.LoadMostRecentSave();
			SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive);
			_gameState.TitleScreen = false;
			// This runs after LoadMostRecentSave, so it acts on the character just loaded.
			_characterService.CurrentCharacter.AwaitingChoices = false;
		}

		/// <summary>
		/// Uses the same filter as CreationScene: every loaded scene except the one named "UI" is
		/// unloaded asynchronously.
		/// </summary>
		private void UnloadScenes()
		{
			var scenesToUnload = new List<Scene>();
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				var scene = SceneManager.GetSceneAt(i);
				if (scene.name != "UI")
				{
					scenesToUnload.Add(scene);
				}
			}
			foreach (var scene in scenesToUnload)
			{
				SceneManager.UnloadSceneAsync(scene);
			}
		}

		#endregion
	}
}
