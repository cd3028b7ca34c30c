/*
 * Moves the player into and out of ports. DockPlayer marks the game as docked, points the
 * character at the port's setting, clears Hunger (and Terror at major ports), saves unless in
 * play-test mode, then moves to the port's first area and shows the port index, queued music,
 * storylets and bazaar before readying the locomotive. UndockPlayer reverses it: clears the docked
 * flag, saves, tears down the port presenters and returns the character to the configured high
 * wilderness area and setting.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class DockingService : IDockingService
    {
        private readonly ICharacterService _characterService;
        private readonly IIndexController _indexController;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IAreaRepository _areaRepository;
        private readonly IStoryletController _storyletController;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IShopController _shopController;
        private readonly IMusicService _musicService;
        private readonly IConfiguration _configuration;
        private readonly IGameState _gameState;
        private readonly ISettingRepository _settingRepository;
        private readonly IProspectsAndBargainsService _prospectsAndBargainsService;

        public DockingService(ICharacterService characterService,
            IIndexController indexController,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IAreaRepository areaRepository,
            IStoryletController storyletController,
            ILocomotiveService locomotiveService,
            IShopController shopController,
            IMusicService musicService,
            IConfiguration configuration,
            IGameState gameState,
            ISettingRepository settingRepository,
            IProspectsAndBargainsService prospectsAndBargainsService)
        {
            _characterService = characterService;
            _indexController = indexController;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _areaRepository = areaRepository;
            _storyletController = storyletController;
            _locomotiveService = locomotiveService;
            _shopController = shopController;
            _musicService = musicService;
            _configuration = configuration;
            _gameState = gameState;
            _settingRepository = settingRepository;
            _prospectsAndBargainsService = prospectsAndBargainsService;
        }

        public void DockPlayer(PortBehaviour dock, bool major)
        {
            // Set first: the supply and terror handlers check IsDocked and stop draining while it
            // is true.
            _gameState.IsDocked.Value = true;
            _gameState.IsMajorDock = major;
            _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = dock.InstanceId;
            _characterService.CurrentCharacter.GeneratedWorld.LocationName = dock.LandmarkName;
            // Setting, hunger and terror are updated before saving, so the save records them; the
            // area move comes after the save.
            MoveToDockSetting(dock.SettingId);
            SetHunger();
            if (major)
            {
                // Only major ports clear Terror and pass true to Save; minor ports save with
                // false. Play-test mode skips saving either way.
                ReduceTerror();
                if (!_gameState.PlayTestMode)
                {
                    _characterService.Save(true);
                }
            }
            else
            {
                if (!_gameState.PlayTestMode)
                {
                    _characterService.Save(false);
                }
            }
            _indexController.DisplayIndex(dock);
            // The port's first listed area becomes the current one; an empty list makes First
            // throw.
            MoveToDefaultArea(dock.ListofAreas);
            _musicService.PlayQueued();
            _storyletController.StoryletCheck();
            _prospectsAndBargainsService.PlayerDocked(dock.SettingId, dock.BazaarItemTags);

            // Runs last, after the port UI and storylets are set up.
            _locomotiveService.PlayerActor.PrepareToDock(dock);
        }


        public bool ChangingLocomotives()
        {
            // Reads the shared game-state flag; this class clears it in
            // FinishedChangingLocomotives but never sets it.
            return _gameState.ChangingLocomotives;
        }

        public void FinishedChangingLocomotives()
        {
            _gameState.ChangingLocomotives = false;
        }

        public void UndockPlayer(bool major)
        {
            // Clearing the flag lets supply and terror drain resume on the next tick.
            _gameState.IsDocked.Value = false;
            if (!_gameState.PlayTestMode)
            {
                // The save happens before the character leaves the port area and setting.
                _characterService.Save(major);
            }
            StubMoveToUndockArea();
            _musicService.PlayQueued();
            _storyletController.UpdateStoryletNotifierNumber();

            _locomotiveService.PlayerActor.SetAsUndocked();
        }

        public void SetPortAvailableForWarp()
        {
            // Only ever sets the flag to true here.
            _gameState.HavePortToWarpTo = true;
        }

        private void MoveToDefaultArea(List<int> areaIds)
        {
            _characterService.CurrentCharacter.MoveToArea(_areaRepository.Get(areaIds.First()));
        }

        private void MoveToDockSetting(int settingId)
        {
            _characterService.CurrentCharacter.Setting = _settingRepository.Get(settingId);
        }

        private void StubMoveToUndockArea()
        {
            // Port presenters are disposed before the character is moved to the wilderness area
            // and setting from configuration.
            _indexController.DisposePresenter();
            _storyletController.DisposePresenter();
            _shopController.DisposePresenter();
            _characterService.CurrentCharacter.MoveToArea(_areaRepository.Get(_configuration.HighWildernessAreaId));
            _characterService.CurrentCharacter.Setting = _settingRepository.Get(_configuration.HighWildernessSettingId);
        }

        private void ReduceTerror()
        {
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Terror(), 0);
        }

        private void SetHunger()
        {
            // Docking always clears Hunger; HungerPangs is reset to 30 only if already above 0,
            // never created.
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hunger(), 0);
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.HungerPangs()) > 0)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.HungerPangs(), 30);
            }
        }
    }
}
