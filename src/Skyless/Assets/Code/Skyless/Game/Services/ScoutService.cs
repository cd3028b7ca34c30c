using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Sends out the fitted scout. Launching one uses up part of the current supply. The scout (the
    /// scout library's entry for the fitted item) searches its level's range around the ship for
    /// what the chart lacks: the landmarks of the region's undiscovered segments that no scout has
    /// shown yet. It charts the nearest, as many as its level finds, and is back once it has
    /// reported.
    /// </summary>
    public class ScoutService : IScoutService
    {
        private readonly ICharacterService _characterService;
        private readonly IEquipmentService _equipmentService;
        private readonly IConfiguration _config;
        private readonly IScoutLibrary _scoutLibrary;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IChartController _chartController;

        public ScoutService(ICharacterService characterService, IEquipmentService equipmentService, IConfiguration config,
            IScoutLibrary scoutLibrary, ILocomotiveService locomotiveService, IWorldDataRepository worldDataRepository,
            IChartController chartController)
        {
            _characterService = characterService;
            _equipmentService = equipmentService;
            _config = config;
            _scoutLibrary = scoutLibrary;
            _locomotiveService = locomotiveService;
            _worldDataRepository = worldDataRepository;
            _chartController = chartController;
        }

        public bool ScoutIsScouting { get; set; }

        public void InitScoutService()
        {
            ScoutIsScouting = false;
        }

        public void LaunchScout()
        {
            if (ScoutIsScouting || _characterService.CurrentCharacter == null || !_equipmentService.ScoutEquipped())
                return;
            ScoutIsScouting = true;
            var character = _characterService.CurrentCharacter;
            character.PercentageThroughSupply = System.Math.Max(0f, character.PercentageThroughSupply - _config.SuppliesConsumedByScout);
            var scout = _scoutLibrary.GetByQualityId(_characterService.ReturnScoutEquipment(character).AssociatedQuality.Id);
            if (scout != null)
            {
                var range = scout.Level > 1 ? _config.SearchRangeLevel2 : _config.SearchRangeLevel1;
                var count = scout.Level > 1 ? _config.ItemsFoundLevel2 : _config.ItemsFoundLevel1;
                _chartController.ScoutDiscover(Unfound(_locomotiveService.PlayerTransform.position, range).Take(count).ToList(), scout.Accurate);
            }
            ScoutIsScouting = false;
        }

        /// <summary>
        /// The landmarks of the current region's undiscovered segments within range of the point,
        /// where the world places them (each scene turned to its segment's bearing), nearest first,
        /// but those a scout has shown.
        /// </summary>
        private IEnumerable<LandmarkData> Unfound(Vector2 point, float range)
        {
            var region = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();
            var regionData = _worldDataRepository.GetRegion(region);
            var inRange = new List<KeyValuePair<float, LandmarkData>>();
            foreach (var segment in region.SegmentList().Where(x => x.SkylessScene != null && !x.Discovered))
            {
                var sceneData = _worldDataRepository.GetScene(segment.SkylessScene);
                if (sceneData == null)
                    continue;
                var origin = segment.SkylessScene.Position + regionData.Position;
                var rotation = Quaternion.Euler(0, 0, -segment.GetRotation());
                foreach (var landmark in sceneData.Landmarks.Where(x => _chartController.LandmarksFound.All(y => y.ID != x.ID)))
                {
                    var distance = Vector2.Distance(point, origin + (Vector2)(rotation * landmark.Position));
                    if (distance <= range)
                        inRange.Add(new KeyValuePair<float, LandmarkData>(distance, landmark));
                }
            }
            return inRange.OrderBy(x => x.Key).Select(x => x.Value);
        }
    }
}
