/*
 * Lets a gameplay scene opened directly in the editor run without the normal start-up flow.
 * Playtesting decides whether this mode applies. InitialisePlaytesting applies the stored audio
 * preferences and initialises the UI and game services. Once the repository manager calls back, it
 * builds a test character and a one-region, one-segment world around the open scene. That world is
 * then wired to the scene: the locomotive is created, the scene gets its segment data, the node
 * graph is built, music starts, and the node-zone spawners tick.
 */
using System;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Game;
using Skyless.Game.Data;
using UnityEngine;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Logger = Skyless.Assets.Code.Skyless.Utilities.Logging.Logger;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class PlaytestService : IPlaytestService
    {
        private readonly IGameState _gameState;
        private readonly IHUDController _hudController;
        private readonly IOfficerHudController _officerHudController;
        private readonly IFooterController _footerController;
        private readonly ICharacterService _characterService;
        private readonly IRepositoryManager _repositoryManager;
        private readonly IDebugController _debugController;
        private readonly ILogger _logger;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IUIDirector _uiDirector;
        private readonly IStoryletController _storyletController;
        private readonly IShopController _shopController;
        private readonly IShipyardController _shipyardController;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IChartController _chartController;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IConfiguration _configuration;
        private readonly IScoutService _scoutService;
        private readonly IEquipmentService _equipmentService;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IPreferencesService _preferencesService;
        private readonly IAvailableDiscoveries _availableDiscoveries;
        private readonly IExoticEffectService _exoticEffectService;
        private readonly IProspectsAndBargainsService _prospectsAndBargainsService;
        private readonly ITooltip _tooltip;
        private readonly IOnScreenMessageService _messageService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IPlayerInput _playerInput;
        private readonly IVesselNameService _vesselNameService;

        public PlaytestService(IGameState gameState, IHUDController hudController,
            IOfficerHudController officerHudController, IFooterController footerController,
            ICharacterService characterService, IRepositoryManager repositoryManager, IDebugController debugController,
            ILogger logger, IWellKnownQualityProvider wellKnownQualityProvider, IStoryletController storyletController,
            IShopController shopController, IShipyardController shipyardController, IEquipmentService equipmentService,
            ILocomotiveService locomotiveService, IChartController chartController, IMusicService musicService,
            ISFXService sfxService, IWorldDataRepository worldDataRepository,
            IPreferencesService preferencesService, MetaNodeGraph metaNodeGraph, IConfiguration configuration,
            IScoutService scoutService, ICharacterUpdateHandler characterUpdateHandler, IAvailableDiscoveries availableDiscoveries, IExoticEffectService exoticEffectService, IProspectsAndBargainsService prospectsAndBargainsService, ITooltip tooltip, IOnScreenMessageService messageService, IRuntimeInputHandler runtimeInputHandler, IPlayerInput playerInput, IUIDirector uiDirector, IVesselNameService vesselNameService)
        {
            _gameState = gameState;
            _hudController = hudController;
            _officerHudController = officerHudController;
            _footerController = footerController;
            _characterService = characterService;
            _repositoryManager = repositoryManager;
            _debugController = debugController;
            _logger = logger;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _storyletController = storyletController;
            _shopController = shopController;
            _shipyardController = shipyardController;
            _locomotiveService = locomotiveService;
            _chartController = chartController;
            _metaNodeGraph = metaNodeGraph;
            _configuration = configuration;
            _scoutService = scoutService;
            _equipmentService = equipmentService;
            _musicService = musicService;
            _sfxService = sfxService;
            _preferencesService = preferencesService;
            _worldDataRepository = worldDataRepository;
            _availableDiscoveries = availableDiscoveries;
            _exoticEffectService = exoticEffectService;
            _prospectsAndBargainsService = prospectsAndBargainsService;
            _tooltip = tooltip;
            _messageService = messageService;
            _runtimeInputHandler = runtimeInputHandler;
            _playerInput = playerInput;
            _uiDirector = uiDirector;
            _vesselNameService = vesselNameService;
        }

        public bool Playtesting()
        {
            // Outside the editor, playtest mode is never entered.
            if (!Application.isEditor) return false;

            // Both flags are switched on first and switched off again if any loaded scene has
            // build index 1. The result is whatever PlayTestMode ends up as. Time scale is reset
            // to 1 in the editor either way.
            _gameState.PlayTestMode = true;
            _gameState.AgentDebugVisible = true;
            Time.timeScale = 1f;
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; ++i)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).buildIndex == 1)
                {
                    _gameState.PlayTestMode = false;
                    _gameState.AgentDebugVisible = false;
                    break;
                }
            }
            
            return _gameState.PlayTestMode;
        }

        /// <summary>
        /// Applies the stored music volume, loop flag and SFX volume to the audio services; the
        /// loop flag is stored as an int, with 1 meaning on. The preferences service then sets up
        /// the rest.
        /// </summary>
        void SetupPlayerPrefs()
        {
            _musicService.SetVolume(_preferencesService.MusicVol);
            _musicService.ToggleLoop(_preferencesService.MusicLoop == 1);
            _sfxService.SetVolume(_preferencesService.SFXVol);
            _preferencesService.SetupPreferences();
        }

        /// <summary>
        /// Runs before the repository load starts, unlike the work inside the Initialise callback.
        /// </summary>
        void InitialiseScripts()
        {
            _tooltip.Init();
            _messageService.Init();
            _storyletController.InitController();
            _shopController.InitController();
            _shipyardController.InitController();
            _availableDiscoveries.ResetDiscoveries();
            _exoticEffectService.Init();
            _scoutService.InitScoutService();
            _sfxService.Init();
            _vesselNameService.InitVesselNameService();
        }

        public void InitialisePlaytesting(SceneBehaviour currentScene)
        {
            _logger.Log(
                "<b><color=#FFC300FF>Alert:</color> Testing scene from editor, generating temporary character.</b>");

            SetupPlayerPrefs();
            
            InitialiseScripts();
            
            // The test character and world are built inside this callback, so none of it happens
            // unless the repository manager invokes the delegate.
            _repositoryManager.Initialise(delegate
            {
                _gameState.HasViewedIdents = true;

                // Marking the character as first captain makes CreateLocomotive assign starting
                // weapons. Key of Dreams at level 1 and 110 Sovereigns are granted for testing.
                _characterService.CreateCharacter("Test character");
                _characterService.CurrentCharacter.FirstCaptain = true;
                
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.KeyOfDreams(), 1);
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Sovereigns(), 110);
                
                // The scene's own region is the template, so the current region is the one
                // PlaceDummyScene later names from the scene data.
                var regionData = _worldDataRepository.GetAllRegions()[(int)currentScene.ScenesData.Region];
                // Builds a minimal world: one region made from the scene's region data, holding a
                // single segment at (0,0) whose scene is the open one. Segments is a list of rows,
                // so this segment sits at [0][0].
                var dummyRegion = new Region(regionData, _configuration);
                var dummySegment = new Segment(dummyRegion, new SegmentPosition(0, 0));
                dummySegment.SkylessScene = new SkylessScene(dummySegment, currentScene.ScenesData, new Vector2(0, 0));
                dummyRegion.Segments = new System.Collections.Generic.List<System.Collections.Generic.List<Segment>>();
                dummyRegion.Segments.Add(new System.Collections.Generic.List<Segment>());
                dummyRegion.Segments[0].Add(dummySegment);

                // Replacing GeneratedWorld leaves the dummy region as the only region, so index 0
                // is that region, as PlaceDummyScene and the discovery loop below expect.
                _characterService.CurrentCharacter.GeneratedWorld = new GeneratedWorld();

                _characterService.CurrentCharacter.GeneratedWorld.Regions.Add(dummyRegion);
                _characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId = dummyRegion.Id;
                _characterService.CurrentCharacter.GeneratedWorld.CurrentSegmentPosition = new SegmentPosition(0, 0);
                // The story, shop and shipyard controllers were already initialised in
                // InitialiseScripts; they are initialised again here now that a character exists.
                _hudController.DisplayHUD();
                _officerHudController.DisplayHud(_footerController);
                _storyletController.InitController();
                _shopController.InitController();
                _shipyardController.InitController();
                _footerController.DisplayFooter();
                _prospectsAndBargainsService.Init();
                _runtimeInputHandler.SetupBinding(_playerInput, _uiDirector);

                // currentScene is already dereferenced above (its ScenesData.Region), before this check.
                if (currentScene != null)
                {
                    // Places the locomotive at the scene's start position with no Z rotation.
                    _locomotiveService.CreateLocomotive(currentScene.StartPosition, 0f);
                    PlaceDummyScene(currentScene);
                    PlayMusicAndAtmos(currentScene.ScenesData);
                }

                // The chart is initialised after the scene is placed. Then every segment in the
                // first row of the dummy region is marked discovered, which here is only the
                // single dummy segment.
                _chartController.Initialise();


                foreach (var segment in _characterService.CurrentCharacter.GeneratedWorld.Regions[0].Segments[0])
                {
                    segment.Discovered = true;
                }

                // Every NodeZoneAgentSpawn in the loaded scene is ticked once at this point.
                var allNZSpawns = UnityEngine.Object.FindObjectsOfType<Spawning.NodeZoneAgentSpawn>();

                foreach (var nzSpawn in allNZSpawns)
                {
                    nzSpawn.Tick();
                }
            });
        }
        
        private void PlayMusicAndAtmos(SceneData sceneData)
        {
            // The music interrupt receives 8 as its second argument. The ambience volume is stored
            // in decibels and converted to a linear value before it is passed on.
            _musicService.PlayInterrupt(sceneData.Music, 8);
            _sfxService.SetAtmosphere(sceneData.Ambience, AudioHelper.DecibelToLinear(sceneData.AmbienceVolumeDb));
        }

        /// <summary>
        /// Binds the open scene to the dummy segment. The region id is reset to the id of the
        /// scene's own region from world data, the scene script is attached to the SkylessScene and
        /// handed its data, and any skybox is set up. The meta node graph is then reinitialised and
        /// built from this scene, and LocomotiveService queries that graph by position.
        /// </summary>
        private void PlaceDummyScene(SceneBehaviour scene)
        {
            var character = _characterService.CurrentCharacter;
            var segment = character.GeneratedWorld.Regions[0].Segments[0][0];
            var skylessScene = segment.SkylessScene;
            skylessScene.ParentSegment.ParentRegion.Id = _worldDataRepository.GetAllRegions()[(int)scene.ScenesData.Region].Id;
            skylessScene.AssignScriptInstance(scene);

            scene.SceneDataHandover(skylessScene);

            // FindObjectOfType returns null when the scene has no skybox, and in that case the
            // setup is skipped.
            var skybox = UnityEngine.Object.FindObjectOfType<SkyboxSceneBehaviour>();
            if (skybox != null)
            {
                skybox.Setup();
            }
            
            _metaNodeGraph.Init();
            _metaNodeGraph.Setup(skylessScene);
        }
    }
}
