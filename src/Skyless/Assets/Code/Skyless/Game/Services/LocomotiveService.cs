/*
 * Owns the player's controller and its current locomotive model. CreateLocomotive spawns the
 * controller prefab, picks the locomotive prefab that matches the quality equipped in the
 * current-locomotive slot, and attaches it. SwitchLocomotive later swaps that model in place,
 * keeping its position and rotation. Most other members read through the _player and _loco
 * references, so CreateLocomotive must run before them; PlayerTransform is the only accessor that
 * checks for a null player. After a switch, the service caps hull and crew at their maxima. It
 * also formats trade and cost differences as text, and keeps a hostile-agent count that notifies
 * on every set.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class LocomotiveService : ILocomotiveService
    {
        private readonly ICharacterService _characterService;
        private readonly PrefabFactory<PlayerController> _playerPrefabFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IQualityRepository _qualityRepository;
        private readonly IWorldDataRepository _wdr;
        private readonly IRandomUtility _randomUtility;
        private readonly IMusicService _musicService;
        private readonly PrefabFactory<LocomotiveProperties> _locoPrefabFactory;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly IPlayerShipService _playerShipService;
        private readonly IUIRedrawService _redrawService;

        /// <summary>
        /// Assigned by CreateLocomotive and null until then.
        /// </summary>
        private PlayerController _player;
        /// <summary>
        /// The locomotive model currently attached to _player; SwitchLocomotive destroys it and
        /// replaces it with a new one.
        /// </summary>
        private LocomotiveProperties _loco;
        private bool _engagedInCombat;
        /// <summary>
        /// Backing store for HostileAgents, held as a UniRx reactive property so other code can
        /// observe the count.
        /// </summary>
        private readonly UniRx.ReactiveProperty<int> _hostileAgents = new UniRx.IntReactiveProperty();

        public LocomotiveService(ICharacterService characterService, PrefabFactory<PlayerController> playerPrefabFactory,
            IWellKnownQualityProvider wellKnownQualityProvider, IQualityRepository qualityRepository,
            IWorldDataRepository wdr,
            IRandomUtility randomUtility, IMusicService musicService, PrefabFactory<LocomotiveProperties> locoPrefabFactory,
            MetaNodeGraph metaNodeGraph, IPlayerShipService playerShipService, IUIRedrawService redrawService)
        {
            _characterService = characterService;
            _playerPrefabFactory = playerPrefabFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
            _wdr = wdr;
            _randomUtility = randomUtility;
            _musicService = musicService;
            _locoPrefabFactory = locoPrefabFactory;
            _metaNodeGraph = metaNodeGraph;
            _playerShipService = playerShipService;
            _redrawService = redrawService;
        }

       /// <summary>
       /// Resources paths for the prefab factories and Resources.Load. Locomotives is a folder
       /// prefix ending in a slash, and a prefab name is appended to it, for example the default
       /// gives "Prefabs/Player/Locomotives/defaultship".
       /// </summary>
       private static class PrefabLocations
        {
            public const string Controller = "Prefabs/Player/PlayerController";
            public const string Locomotives = "Prefabs/Player/Locomotives/";
            public const string DefaultLocomotive = "defaultship";
        }

        public PlayerController PlayerActor => _player;

        public Transform PlayerTransform
        {
            get
            {
                // Returning null here lets callers ask for the transform before any locomotive has
                // been created.
                if (_player == null)
                {
                    return null;
                }

                return _player.Trans;
            }
        }

        /// <summary>
        /// Unlike PlayerTransform, this reads _player without a null check, so it needs
        /// CreateLocomotive to have run.
        /// </summary>
        public PlayerMomentum PlayerMomentum => _player.CurrentMomentum;

        public void SetNameAndWarp(string name)
        {
            // The name is set first so that it is already in place when TryToWarp runs.
            _player.WarpPortName = name;
            _player.TryToWarp();
        }

        public int HostileAgents
        {
            get => _hostileAgents.Value;
            // SetValueAndForceNotify raises a change notification even when the value is
            // unchanged; for example, setting 0 while the count is already 0 still notifies
            // subscribers.
            set => _hostileAgents.SetValueAndForceNotify(value);
        }
        
        /// <summary>
        /// Spawns the controller and attaches the model for the equipped locomotive, then enables
        /// the player at startingPos. It then replaces only the Z euler angle with zRot and keeps X
        /// and Y as they were.
        /// </summary>
        public void CreateLocomotive(Vector3 startingPos, float zRot)
        {
            _player = _playerPrefabFactory.Create(PrefabLocations.Controller);
            var locoQuality = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            _loco = GetLocomotive(locoQuality);
            _player.AddLocomotive(_loco);
            _player.EnablePlayer(startingPos);
            var localRot = _player.transform.eulerAngles;
            _player.transform.eulerAngles = new Vector3(localRot.x, localRot.y, zRot);

            // Starting weapons are handed out only for a first captain, or when the generated
            // world has no current port.
            if (_characterService.CurrentCharacter.FirstCaptain || _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId == null)
            {
                _characterService.AssignStartingWeapons();
            }
        }

        public Quality ReturnLocoQuality()
        {
            // Reads the equipped locomotive straight from the character's possession dictionary,
            // rather than through GetEquippedQuality as the other members do.
            var possessions = _characterService.CurrentCharacter.QualitiesPossessedDictionary();
            return possessions[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.AssociatedQuality;
        }

        public void ResetLocomotive()
        {
            _player.ResetPlayer();
        }

        public NodeGraph GetCurrentNodeGraph()
        {
            // Asks the meta graph for the node graph that covers the player's current world
            // position.
            return _metaNodeGraph.GetGraphForPoint(_player.Trans.position);
        }

        public PathNode GetNearestNode()
        {
            var nodeGraph = GetCurrentNodeGraph();

            // When no graph covers the player's position, there is no nearest node to return.
            if (nodeGraph == null)
            {
                return null;
            }
            
            return nodeGraph.GetClosestNode(_player.Trans.position);
        }

        public void SwitchLocomotive(Quality newLoco)
        {
            // The order matters: the old locomotive quality is dropped to level 0, and the new one
            // is set to level 1 and equipped, before the model is rebuilt. That way
            // GetEquippedQuality below already returns the new locomotive.
            _player.LightsOn = true;

            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_qualityRepository.Get(_characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive()).Id),0);
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(newLoco,1);
            _characterService.CurrentCharacter.EquipThing(newLoco);
            
            var newLocoModelData = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());

            // Position and rotation are captured before DestroySelf and applied again to the new
            // model, so the swap happens in place.
            var originalPos = _loco.Trans.position;
            var originalRot = _loco.Trans.eulerAngles;
            _loco.DestroySelf();
            _loco = GetLocomotive(newLocoModelData);
            _player.AddLocomotive(_loco);
            _loco.Trans.position = originalPos;
            _loco.Trans.eulerAngles = originalRot;

            // Runs last so the limits are taken from the newly equipped locomotive.
            SetTrainLimits();
        }

        /// <summary>
        /// Any enhancement of the equipped locomotive keyed by MaxHull sets Hull to that
        /// enhancement's value. Hull is then capped at the effective MaxHull, and Crew at the
        /// effective Quarters level. Example: MaxHull 30 with Hull 45 leaves Hull at 30, and Crew
        /// 12 with Quarters 10 becomes 10.
        /// </summary>
        private void SetTrainLimits()
        {
            var locoModelData = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            foreach (var enhancement in locoModelData.Enhancements)
            {
                if(enhancement.Key == _wellKnownQualityProvider.MaxHull())
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), enhancement.Value);
            }
            
            var hullVal = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
            var hullValMax = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
            var crewVal = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
            var crewValMax = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());

            if (hullVal > hullValMax)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), hullValMax);
            }

            if (crewVal > crewValMax)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), crewValMax);
            }
        }

        /// <summary>
        /// Gets the prefab name from the ship service and checks the Locomotives folder for it. If
        /// no resource exists at that path, the defaultship prefab is created instead.
        /// </summary>
        private LocomotiveProperties GetLocomotive(PossessionPresentation locoQuality)
        {
            var locoName = _playerShipService.ReturnShipPrefabName(locoQuality.QualityId);
            var prefabToLoad = PrefabLocations.Locomotives + locoName;
            var locomotiveCheck = Resources.Load(PrefabLocations.Locomotives + locoName);
            if (locomotiveCheck == null)
            {
                prefabToLoad = PrefabLocations.Locomotives + PrefabLocations.DefaultLocomotive;
                return _locoPrefabFactory.Create(prefabToLoad);
            }
            
            return _locoPrefabFactory.Create(prefabToLoad);
        }

        /// <summary>
        /// Formats newLevel minus currentLevel for display. Going from 3 to 5 gives "+2", going
        /// from 5 to 3 gives "-2" (the sign comes from ToString), and equal levels give "no".
        /// </summary>
        public string ReturnTradeDifference(int currentLevel, int newLevel)
        {
            float diff = newLevel - currentLevel;

            if (diff < 0)
            {
                return diff.ToString();
            }

            if ((int)diff == 0)
            {
                return "no";
            }
            
            return "+" + diff;
        }

        /// <summary>
        /// The subtraction here is current minus purchased, the reverse of ReturnTradeDifference,
        /// so a negative value means the purchased locomotive is worth more. Example: current 100
        /// and purchased 150 gives -50 in the first branch; current 150 and purchased 100 gives
        /// "gain you +50".
        /// </summary>
        public string ReturnCostDifference(int currentLocoValue, int purchasedLocoValue)
        {
            float diff = currentLocoValue - purchasedLocoValue;
            
            if (diff < 0)
            {
                return "需要" + diff + "金镑";
            }

            if ((int)diff == 0)
            {
                return "not cost or gain you anything as both locomotives are the same value.";
            }
            
            return "gain you +" + diff + "金镑";
        }

        public void UpdateHold()
        {
            // Refreshing the hold only asks the UI redraw service to redraw.
            _redrawService.UiRedraw();
        }

        public void EnsureWeaponsAreEquipped()
        {
            // Forwards the call to the controller, so CreateLocomotive must have run first.
            _player.EnsureWeaponsStayEquippedWhenChangingLocomotives();
        }
    }
}
