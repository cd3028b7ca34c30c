/*
 * Binds the game's configuration assets, core utilities and services in the Zenject container. The
 * four configuration ScriptableObjects are loaded from Resources by path and bound as those
 * instances. Everything else is bound interface to class as a single instance the container
 * constructs, and CharacterObservable is also bound under its own type and its other interfaces.
 * Services whose constructors take other bindings rely on those being registered in the same or a
 * parent container, such as VesselNameService needing IRandomUtility or TutorialService needing
 * the IStorage from DataInstaller.
 */
using Priderel.Core.Provider;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.Services;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.MemoryPools;
using Skyless.Assets.Code.Skyless.Game.Messages;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Services.ServicesHelpers;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Logger = Skyless.Assets.Code.Skyless.Utilities.Logging.Logger;

namespace Skyless.Assets.Code.Skyless.Installers
{
    /// <summary>
    /// The project's bindings: each interface that the scenes' objects inject, bound to the class that implements it.
    /// The game's services, the current character's observer and the configuration assets live across scenes.
    /// </summary>
    public class GameInstaller : MonoInstaller
    {
        /// <summary>
        /// These are Resources paths without a file extension; each must name an asset of the type
        /// loaded for it.
        /// </summary>
        public const string ConfigurationPath = "Skyless Configuration";
        public const string LevelProgressionPath = "Skyless Level Progression";
        public const string AffiliationQualitiesPath = "AffiliationQualitiesLibrary";
        public const string ScoutLibraryPath = "ScoutLibrary";

        public override void InstallBindings()
        {
            // Loading happens inside InstallBindings, not on first resolve, so these assets are in
            // memory before anything is injected.
            Container.Bind<IConfiguration>().FromInstance(Resources.Load<Configuration>(ConfigurationPath)).AsSingle();
            Container.Bind<ILevelProgression>().FromInstance(Resources.Load<LevelProgression>(LevelProgressionPath)).AsSingle();
            Container.Bind<IAffiliationQualitiesLibrary>().FromInstance(Resources.Load<AffiliationQualitiesLibrary>(AffiliationQualitiesPath)).AsSingle();
            Container.Bind<IScoutLibrary>().FromInstance(Resources.Load<ScoutLibrary>(ScoutLibraryPath)).AsSingle();

            Container.Bind<ILogger>().To<Logger>().AsSingle();
            Container.Bind<IRandomUtility>().To<RandomUtility>().AsSingle();
            Container.Bind<ITime>().To<GameTime>().AsSingle();
            Container.Bind<IUnityTime>().To<UnityTime>().AsSingle();
            Container.Bind<IGameState>().To<GameState>().AsSingle();
            Container.Bind<IStoryFormatter>().To<StoryFormatter>().AsSingle();
            Container.Bind<IWellKnownQualityProvider>().To<WellKnownQualityProvider>().AsSingle();

            // The observer can be injected by its concrete type or through any of its interfaces,
            // and all of them share one instance.
            Container.BindInterfacesAndSelfTo<CharacterObservable>().AsSingle();
            Container.Bind<ICharacterService>().To<CharacterService>().AsSingle();
            Container.Bind<ICharacterUpdateHandler>().To<CharacterUpdateHandler>().AsSingle();
            Container.Bind<IEquipmentLibrary>().To<EquipmentLibrary>().AsSingle();
            Container.Bind<IEquipmentService>().To<EquipmentService>().AsSingle();
            Container.Bind<IPlayerShipLibrary>().To<PlayerShipLibrary>().AsSingle();
            Container.Bind<IPlayerShipService>().To<PlayerShipService>().AsSingle();
            Container.Bind<IStoryletService>().To<StoryletService>().AsSingle();
            Container.Bind<ICharacterProgressionService>().To<CharacterProgressionService>().AsSingle();
            Container.Bind<ILegacyService>().To<LegacyService>().AsSingle();
            Container.Bind<IScoutService>().To<ScoutService>().AsSingle();
            // The single shared instance holds the name pools, so a name handed out in one place
            // is not handed out elsewhere until its pool is used up or the name is given back.
            Container.Bind<IVesselNameService>().To<VesselNameService>().AsSingle();
            Container.Bind<ITutorialService>().To<TutorialService>().AsSingle();
            // There is one shared UIRedrawService, so controllers registered through its Assign
            // methods are the same ones reached by any code that asks it to redraw.
            Container.Bind<IUIRedrawService>().To<UIRedrawService>().AsSingle();
            Container.Bind<IShopService>().To<ShopService>().AsSingle();
            Container.Bind<ILocomotiveService>().To<LocomotiveService>().AsSingle();
            Container.Bind<IExoticEffectService>().To<ExoticEffectService>().AsSingle();
            Container.Bind<IDlcService>().To<DlcService>().AsSingle();
            Container.Bind<IPreferencesService>().To<PreferencesService>().AsSingle();
            Container.Bind<IGamepadNavService>().To<GamepadNavService>().AsSingle();
            Container.Bind<IControllerUiService>().To<ControllerUiService>().AsSingle();
            Container.Bind<IInstantiator>().To<Instantiator>().AsSingle();
            // This is bound to its concrete type only, so it must be injected as
            // AmbientMessageHandler.
            Container.Bind<AmbientMessageHandler>().AsSingle();
            Container.Bind<IPlayerInput>().To<RewiredPlayerInput>().AsSingle();
            Container.Bind<IRuntimeInputHandler>().To<RuntimeInputHandler>().AsSingle();
            Container.Bind<IBankService>().To<BankService>().AsSingle();
            Container.Bind<IProspectsAndBargainsService>().To<ProspectsAndBargainsService>().AsSingle();
            Container.Bind<IDockingService>().To<DockingService>().AsSingle();
            Container.Bind<IProjectileService>().To<ProjectileService>().AsSingle();
            Container.Bind<IPlaytestService>().To<PlaytestService>().AsSingle();
            Container.Bind<IAvailableDiscoveries>().To<AvailableDiscoveries>().AsSingle();
            Container.Bind<IOnScreenMessageService>().To<OnScreenMessageService>().AsSingle();
            // This is a memory pool of TransientMessage components. Each new pooled item is
            // created as a component on its own new GameObject, grouped under a transform named
            // "Transient Messages".
            Container.BindMemoryPool<TransientMessage, TransientMessagePool>().FromNewComponentOnNewGameObject().UnderTransformGroup("Transient Messages");
        }
    }
}
