/*
 * Shared mutable flags for title, pause, docking, modal, chart, debug and other UI modes. Nine
 * members are UniRx ReactiveProperty<bool> values that callers can subscribe to for changes. The
 * rest are plain bools, which can only be read when needed. InitGameStateReactiveProperties is the
 * only method.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IGameState
    {
        void InitGameStateReactiveProperties();
        bool TitleScreen { get; set; }
        bool ViewingCredits { get; set; }
        bool Fading { get; set; }
        /// <summary>
        /// The ReactiveProperty members also have setters. Assigning a new instance leaves existing
        /// subscribers on the old one, so they see no later values; only changing .Value reaches
        /// them.
        /// </summary>
        ReactiveProperty<bool> ReturningToTitleScreen { get; set; }
        ReactiveProperty<bool> GamepadActive { get; set; }
        ReactiveProperty<bool> IsDocked { get; set; }
        
        bool InDeathScreen { get; set; }
        bool BankInterfaceOpen { get; set; }
        bool ShipRenameInterfaceOpen { get; set; }
        bool LoadingGame { get; set; }
        ReactiveProperty<bool> GamePaused { get; set; }
        ReactiveProperty<bool> InPauseMenu { get; set; }
        bool TimeStopped { get; set; }
        bool IsMajorDock { get; set; }
        /// <summary>
        /// This is a settable flag here, while IDockingService exposes ChangingLocomotives as a
        /// method.
        /// </summary>
        bool ChangingLocomotives { get; set; }

        bool PlayerHeadlightOff {get;set;}
        bool InModal { get; set; }
        ReactiveProperty<bool> InJettisonModal { get; set; }
        ReactiveProperty<bool> HeatBarHalved { get; set; }
        bool InChart { get; set; }
        bool RecentlyInChart { get; set; }
        ReactiveProperty<bool> InCharacterProgression { get; set; }
        bool PlayTestMode { get; set; }
        bool AgentDebugVisible { get; set; }
        bool InDebugScreen { get; set; }
        ReactiveProperty<bool> CannotChangeStorylet { get; set; }
        bool HasViewedIdents { get; set; }
        bool HavePortToWarpTo { get; set; }
        bool ReturningFromLegacy { get; set; }
        bool CursorOverUI { get; set; }
        bool FullScreenPanelOpen { get; set; }
    }
}
