/*
 * Starts a game session once the scene loads. It makes sure a character exists, initialises the
 * world, shows the HUD and starts each game service, then places the player's locomotive. A
 * character with a saved port starts docked and waits to be placed. One without a saved port
 * starts free at the configured start location, with the chart, the starting event check and the
 * footer set up at once. Afterwards the title screen scene is unloaded and "Init Game" becomes the
 * active scene.
 */
using System.Collections.Generic;
using System.IO;
using Skyless.Assets.Code.Skyless.Utilities;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;
using UnityEngine.SceneManagement;
using Priderel.Core;
using Priderel.Core.Provider;
using Zenject;


namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class InitGame : MonoBehaviour
    {
        private readonly IFileHelper _fileHelper;
        [Inject]
        public IWorldGenerator WorldGenerator;  
        [Inject]
        private ILocomotiveService _locomotiveService;
        [Inject]
        private IWorldManager _worldManager;
        [Inject]
        private IDebugController _debugController;
        [Inject]
        private IVesselNameService _vesselNameService;
        [Inject]
        private IWorldDataRepository _worldDataRepository;
        [Inject]
        private ICharacterService _characterService;
        [Inject]
        private ICharacterRepository _characterRepository;
        [Inject]
        private IConfiguration _config;
        [Inject]
        private ISettingRepository _settingRepository;
        [Inject]
        private IAreaRepository _areaRepository;
        [Inject]
        private IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject]
        private IPersonaRepository _personaRepository;
        [Inject]
        private IQualityRepository _qualityRepository;
        [Inject]
        private IHUDController _hudController;
        [Inject]
        private IOfficerHudController _officerHudController;
        [Inject]
        private IStoryletController _storyletController;
        [Inject]
        private IShopController _shopController;
        [Inject]
        private IShipyardController _shipyardController;
        [Inject]
        private IFooterController _footerController;
        [Inject]
        private IChartController _chartController;
        [Inject]
        private IProspectsAndBargainsService _prospectsAndBargainsService;
        [Inject]
        private IEquipmentService _equipmentService;
        [Inject]
        private IAvailableDiscoveries _availableDiscoveries;
        [Inject]
        private IScoutService _scoutService;
        [Inject]
        private IInteractionPrompt _interactionPrompt;
        [Inject]
        private IExoticEffectService _exoticEffectService;
        [Inject]
        private ITooltip _tooltip;
        [Inject]
        private IOnScreenMessageService _messageService;
        [Inject]
        private IGameState _gameState;
        [Inject]
        private MetaNodeGraph _metaNodeGraph;
        [Inject]
        private IDlcService _dlcService;
        [Space(10)]
        public string TestCharacterName = "Testing Character";
        public int TestCharacterPersonaID = 8596;

        [HideInInspector]
        public Dictionary<string, BinaryReader> LoadedRepos = new Dictionary<string, BinaryReader>();

        private void Start()
        {
            // DLC items are assigned after the character check, whether or not startup went ahead.
            CheckForCharacter();
            _dlcService.AssignDlcItems();       
        }

        private void CheckForCharacter()
        {
            if (_characterService.CurrentCharacter != null)
            {
                ContinueStartup();
                return;
            }

            // Only in the editor is a temporary save created when none is loaded, letting startup
            // continue; in a built game without a character nothing further is initialised.
            if (Application.isEditor)
            {
                _characterService.CreateNewSave("Temporary Character", false);
                ContinueStartup();
            }
        }

        private void ContinueStartup()
        {
            // The world manager is initialised before ExecuteOnLoad reads world data such as the
            // current region.
            _worldManager.Initialise();
            ExecuteOnLoad();
        }


        public void ExecuteOnLoad()
        {
            // HUD and service initialisation run before the locomotive is created, on both
            // branches below.
            _hudController.DisplayHUD();
            _officerHudController.DisplayHud(_footerController);
            InitialiseScripts();
            // A saved port id means the player starts docked and is placed later through
            // PlayerAwaitingPlacement. Both branches create the locomotive.
            if (!string.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentPortId))
            {
                _gameState.IsDocked.Value = true;
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = true;
                // The player awaiting placement exists from the start, as the camera follows it
                // from the first frame; it waits at the saved region's centre, where the ports
                // lie, so it enters no segment before the saved port's scene places it (SceneBehaviour).
                _locomotiveService.CreateLocomotive(_worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion()).Position, 0);
            }
            else
            {
                _gameState.IsDocked.Value = false;
                _locomotiveService.CreateLocomotive(_config.PlayerStartLocation, 0);
                _chartController.Initialise();
                _storyletController.CheckForStartingEvent();
                _footerController.DisplayFooter();
                
            }

            // GetSceneByName searches only loaded scenes; when the title screen is found it is
            // unloaded asynchronously, and the method carries on without waiting.
            var titleScene = SceneManager.GetSceneByName("Title Screen");
            if (titleScene.name != null && titleScene.path != null)
            {
                SceneManager.UnloadSceneAsync(titleScene);

            }

            // Making "Init Game" active means objects created later without an explicit scene go
            // into it.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Init Game"));
            // Slot verification comes last, after the character and the locomotive are set up.
            _equipmentService.VerifyCharacterSlots();
        }

        /// <summary>
        /// Calls each controller's and service's initialiser in a fixed order; all of them run on
        /// both startup branches and before the locomotive exists.
        /// </summary>
        private void InitialiseScripts()
        {
            _tooltip.Init();
            _messageService.Init();
            _storyletController.InitController();
            _shopController.InitController();
            _shipyardController.InitController();
            _availableDiscoveries.ResetDiscoveries();
            _exoticEffectService.Init();
            _scoutService.InitScoutService();
            _prospectsAndBargainsService.Init();
            _metaNodeGraph.Init();
            _vesselNameService.InitVesselNameService();
        }

        public void DestroyWorld()
        {          
         
        }
    }


}
