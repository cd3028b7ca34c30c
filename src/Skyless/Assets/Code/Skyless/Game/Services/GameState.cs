/*
 * Holds the game's shared mode flags. Most are plain booleans, and the ones other code observes
 * are UniRx BoolReactiveProperty instances, all starting false. GamePaused has two handlers bound
 * to it: one stops time by setting timeScale to 0 and TimeStopped to true, and the other restores
 * timeScale to 1. The InChart and InDebugScreen setters also write TimeStopped and GamePaused.
 */
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class GameState  : IGameState
    {
		private bool _inModal;
	    private bool _inChart;
		private bool _inDebugScreen;

		public GameState()
	    {
		    InPauseMenu = new BoolReactiveProperty(false);
		    CannotChangeStorylet = new BoolReactiveProperty(false);
		    ReturningToTitleScreen = new BoolReactiveProperty(false);
		    GamePaused = new BoolReactiveProperty(false);
		    InJettisonModal = new BoolReactiveProperty(false);
			HeatBarHalved = new BoolReactiveProperty(false);
			GamepadActive = new BoolReactiveProperty(false);
		    IsDocked = new BoolReactiveProperty(false);
		    InCharacterProgression = new BoolReactiveProperty(false);

		    SetupPausedBindings();
	    }

	    /// <summary>
	    /// Disposes all nine reactive properties, replaces them with fresh ones set to false and
	    /// rebinds the pause handlers. Subscriptions made to the old instances are not carried
	    /// over, so every observer has to subscribe again after this call.
	    /// </summary>
	    public void InitGameStateReactiveProperties()
	    {
		    InPauseMenu.Dispose();
		    CannotChangeStorylet.Dispose();
		    ReturningToTitleScreen.Dispose();
		    GamePaused.Dispose();
		    InJettisonModal.Dispose();
		    HeatBarHalved.Dispose();
		    GamepadActive.Dispose();
		    IsDocked.Dispose();
		    InCharacterProgression.Dispose();

		    InPauseMenu = new BoolReactiveProperty(false);
		    CannotChangeStorylet = new BoolReactiveProperty(false);
		    ReturningToTitleScreen = new BoolReactiveProperty(false);
		    GamePaused = new BoolReactiveProperty(false);
		    IsDocked = new BoolReactiveProperty(false);
		    InJettisonModal = new BoolReactiveProperty(false);
		    HeatBarHalved = new BoolReactiveProperty(false);
		    GamepadActive = new BoolReactiveProperty(false);
		    InCharacterProgression = new BoolReactiveProperty(false);

		    SetupPausedBindings();
		}

	    /// <summary>
	    /// Must run again whenever GamePaused is replaced, because the handlers are attached to
	    /// that particular instance.
	    /// </summary>
	    private void SetupPausedBindings()
	    {
		    GamePaused.BindTriggers(() =>
		    {
			    TimeStopped = true;
			    Time.timeScale = 0f;
		    }, () =>
		    {
			    TimeStopped = false;
			    Time.timeScale = 1f;
		    });
	    }

		public bool TitleScreen { get; set; }
		public bool ViewingCredits { get; set; }
		public bool Fading { get; set; }
		public ReactiveProperty<bool> ReturningToTitleScreen { get; set; }
		public ReactiveProperty<bool> GamepadActive { get; set; }
		public ReactiveProperty<bool> IsDocked { get; set; }
		public bool LoadingGame { get; set; }
		public bool ReturningFromLegacy { get; set; }
		public bool CursorOverUI { get; set; }
	    public ReactiveProperty<bool> GamePaused { get; set; }
	    public bool InDeathScreen { get; set; }
		public bool ShipRenameInterfaceOpen { get; set; }
		public bool BankInterfaceOpen { get; set; }
		public ReactiveProperty<bool> InPauseMenu { get; set; }
	    public bool TimeStopped { get; set; }
	    public bool IsMajorDock { get; set; }
	    public bool ChangingLocomotives { get; set; }
	    public bool PlayerHeadlightOff { get; set; }

	    public bool InModal
	    {
		    get { return _inModal;
		    }
		    set { _inModal = value; }
	    }

		public ReactiveProperty<bool> InJettisonModal { get; set; }
		public ReactiveProperty<bool> HeatBarHalved { get; set; }

	    public bool InChart
	    {
		    get
		    {
			    return _inChart;
		    }
			    // Also sets TimeStopped to the same value, overwriting whatever the pause handlers
			    // last wrote, but leaves Time.timeScale alone. Closing the chart while paused
			    // therefore leaves timeScale at 0 and TimeStopped false.
			    set
		    {
				TimeStopped = value;
				_inChart = value;
		    }
	    }

	    public bool RecentlyInChart { get; set; }
		public ReactiveProperty<bool> InCharacterProgression { get; set; }
		public bool PlayTestMode { get; set; }
		public bool AgentDebugVisible { get; set; }

		public bool InDebugScreen
		{
			get { return _inDebugScreen; }
			// Only entering the debug screen touches GamePaused, forcing a notification even if it
			// is already true; leaving the debug screen does not unpause.
			set
			{
				_inDebugScreen = value;

				if (_inDebugScreen)
				{
					GamePaused.SetValueAndForceNotify(value);
				}
			}
		}

		public ReactiveProperty<bool> CannotChangeStorylet { get; set; }
		public bool HasViewedIdents { get; set; }

		public bool HavePortToWarpTo { get; set; }

		public bool FullScreenPanelOpen { get; set; }
	}
}
