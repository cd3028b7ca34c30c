/*
 * Keeps the chart's record of found landmarks and runs the chart screen. ToggleChart opens the
 * presenter under Director.Chart, pauses the game, sets the back action, gives Show the DrawRegion
 * method, and selects the region the character is in. DrawRegion rebuilds everything under the
 * scene root from the character's generated world and the world data repository. ScoutDiscover
 * records permanent finds and redraws an open chart by closing and reopening it. Transient
 * scouting keeps a separate map of hidden chart objects, which Initialise empties. Marker presses
 * pass through ObjectPressed so only one marker stays pressed.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Chart;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Chart;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The chart: the landmarks the character has found (scouted ones are kept once each, by id), the
    /// landmarks scouted for a while only, and the chart screen, which pauses the game while it is open.
    /// The screen draws one region of the generated world at a time: each scene of a discovered segment
    /// with all its landmarks, and of the other segments only the landmarks a scout found.
    /// </summary>
    public class ChartController : Controller, IChartController
    {
        private readonly IPresenterFactory<IChartPresenter> _chartFactory;
        private readonly IGameState _gameState;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly ICharacterService _characterService;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IPresenterFactory<IScenePresenter> _sceneFactory;
        private readonly ChartLandmarkFactory _landmarkFactory;
        /// <summary>
        /// Maps each in-world landmark to an inactive chart object parented to Director.Chart.
        /// ScoutDiscoverTransient creates these entries and ScoutClearTransient destroys them.
        /// </summary>
        private readonly Dictionary<LandmarkBehaviour, ChartLandmarkObject> _transient =
            new Dictionary<LandmarkBehaviour, ChartLandmarkObject>();
        private IChartPresenter _chartPresenter;
        private IFooterController _footer;
        /// <summary>
        /// The accuracy of the most recent scout of either kind. DrawRegion applies it to every
        /// scouted landmark alike, not to each scout separately.
        /// </summary>
        private bool _lastScoutAccurate;
        /// <summary>
        /// The marker currently pressed, or null.
        /// </summary>
        private ChartLandmarkObject _pressed;

        public ChartController(IPresenterFactory<IChartPresenter> chartFactory, IGameState gameState,
            IRuntimeInputHandler runtimeInputHandler, ICharacterService characterService,
            IWorldDataRepository worldDataRepository, IPresenterFactory<IScenePresenter> sceneFactory,
            ChartLandmarkFactory landmarkFactory)
        {
            _chartFactory = chartFactory;
            _gameState = gameState;
            _runtimeInputHandler = runtimeInputHandler;
            _characterService = characterService;
            _worldDataRepository = worldDataRepository;
            _sceneFactory = sceneFactory;
            _landmarkFactory = landmarkFactory;
            LandmarksFound = new List<LandmarkData>();
        }

        public List<LandmarkData> LandmarksFound { get; set; }

        public void Initialise()
        {
            // The property has a public setter, so it may be null here; an empty list replaces it.
            if (LandmarksFound == null)
            {
                LandmarksFound = new List<LandmarkData>();
            }
            // The keys are copied first because ScoutClearTransient removes entries, and changing
            // the dictionary while enumerating it would throw.
            foreach (var landmark in _transient.Keys.ToList())
            {
                ScoutClearTransient(landmark);
            }
        }

        public void SetFooter(IFooterController footerController)
        {
            _footer = footerController;
        }

        public void ToggleChart()
        {
            if (_chartPresenter != null)
            {
                CloseChart();
                return;
            }
            // The chart does not open over the jettison modal or the pause menu.
            if (_gameState.InJettisonModal.Value || _gameState.InPauseMenu.Value)
            {
                return;
            }
            // Opening the chart resets the chart button's count of new finds to 0.
            _footer.ChartNotificationSet(0);
            _chartPresenter = _chartFactory.Create(Director.Chart, string.Empty);
            _chartPresenter.CloseButton.onClick.AddListener(CloseChart);
            _gameState.InChart = true;
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _runtimeInputHandler.SetBackAction(CloseChart);
            _runtimeInputHandler.SetFirstSelected(_chartPresenter.CloseButton.gameObject);
            _chartPresenter.Show(DrawRegion);
            _chartPresenter.SetRegion(CurrentRegionIndex(), false);
            // Without a player object in the scene, no player position is set.
            var player = Object.FindObjectOfType<PlayerController>();
            if (player != null)
            {
                _chartPresenter.SetPlayerPosition(player.transform.position, player.transform.eulerAngles.z);
            }
        }

        /// <summary>
        /// The index in the configuration's regions of the region the character is in (0 when unknown).
        /// </summary>
        private int CurrentRegionIndex()
        {
            // A null character or world fails the loop condition at once, so 0 is returned.
            var world = _characterService.CurrentCharacter == null ? null : _characterService.CurrentCharacter.GeneratedWorld;
            var regions = _worldDataRepository.GetAllRegions();
            // Example: regions [A, B, C] with the world in B gives 1. An id matching none gives 0,
            // the same as the first region.
            for (var i = 0; world != null && i < regions.Length; i++)
            {
                if (regions[i] != null && regions[i].Id == world.CurrentRegionId)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Draws the region at that index of the configuration afresh under the chart's scene root.
        /// </summary>
        private void DrawRegion(int regionIndex, bool cameraTween)
        {
            var root = _chartPresenter.GetSceneRoot();
            // the pressed marker goes with the others: its tooltip is hidden first
            ObjectPressed(null);
            // The children are listed before destruction. Object.Destroy takes effect at the end
            // of the frame, so they stay under the root until then.
            foreach (Transform child in root.Cast<Transform>().ToList())
            {
                Object.Destroy(child.gameObject);
            }
            var regions = _worldDataRepository.GetAllRegions();
            var world = _characterService.CurrentCharacter == null ? null : _characterService.CurrentCharacter.GeneratedWorld;
            // With no world or an out-of-range index, the root is left empty.
            if (world == null || regionIndex < 0 || regionIndex >= regions.Length)
            {
                return;
            }
            var regionData = regions[regionIndex];
            var region = world.Regions.FirstOrDefault(x => x.Id == regionData.Id);
            if (region == null)
            {
                return;
            }
            var rings = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings;
            // the landmarks' records, which the world keeps for loaded scenes and the rest alike
            var discovered = region.SegmentList().Where(x => x.SkylessScene != null).SelectMany(x => x.SkylessScene.Landmarks)
                .Where(x => x.IsDiscovered).Select(x => x.InstanceId).ToList();
            foreach (var segment in region.SegmentList().Where(x => x.SkylessScene != null))
            {
                var sceneData = _worldDataRepository.GetScene(segment.SkylessScene);
                // The scene's position is offset by the region's position.
                var position = segment.SkylessScene.Position + regionData.Position;
                var ring = segment.Position.Ring;
                if (segment.Discovered)
                {
                    // Ring 0 uses its own radius; any other ring uses its width. Example: radii
                    // 10, 25 and 45 give ring 2 a radius of 45 - 25 = 20.
                    var radius = ring == 0 ? rings[0].Radius : rings[ring].Radius - rings[ring - 1].Radius;
                    _sceneFactory.Create(root, string.Empty).Initialize(segment.SkylessScene.Name, radius, position);
                }
                // A discovered scene with no scene data is still drawn, but without landmarks.
                if (sceneData == null)
                {
                    continue;
                }
                foreach (var data in sceneData.Landmarks)
                {
                    var scouted = LandmarksFound.Any(x => x.ID == data.ID);
                    // In undiscovered segments, only landmarks recorded by ScoutDiscover are
                    // drawn.
                    if (!segment.Discovered && !scouted)
                    {
                        continue;
                    }
                    var landmark = new Landmark(data) { IsDiscovered = discovered.Contains(data.ID), IsAccuratelyScouted = scouted && _lastScoutAccurate };
                    var marker = _landmarkFactory.Create(root).GetComponent<ChartLandmarkObject>();
                    // the scene is turned to its segment's bearing, as the world's loader turns it
                    marker.transform.localPosition = position + (Vector2)(Quaternion.Euler(0, 0, -segment.GetRotation()) * data.Position);
                    marker.SetupSceneObject(landmark, data, _chartPresenter.ChartCameraScript, this, landmark.IsAccuratelyScouted, landmark.IsDark);
                }
            }
        }

        public void ScoutDiscover(List<LandmarkData> landmarks, bool accurate)
        {
            _lastScoutAccurate = accurate;
            var added = 0;
            foreach (var landmark in landmarks)
            {
                // Duplicates by ID are skipped, so the count covers only new landmarks. With none
                // new, the footer still gets 0 and an open chart is still redrawn.
                if (!LandmarksFound.Any(x => x.ID == landmark.ID))
                {
                    LandmarksFound.Add(landmark);
                    added++;
                }
            }
            // the chart button counts what is new on the chart until the chart is opened
            _footer.ChartNotificationAdd(added);
            RedrawAllFog();
        }

        /// <summary>
        /// Marks up to addLimit landmarks not yet marked; each gets a chart object under the chart layer.
        /// </summary>
        public void ScoutDiscoverTransient(List<LandmarkBehaviour> transientLandmarks, int addLimit, bool accurate)
        {
            // The accuracy is recorded even when nothing is added.
            _lastScoutAccurate = accurate;
            var added = 0;
            foreach (var landmark in transientLandmarks)
            {
                // Example: limit 2 and list [a, null, b, c, d] with b already marked. a and c are
                // added, null and b are skipped, and d is never reached.
                if (added >= addLimit)
                {
                    break;
                }
                if (landmark == null || _transient.ContainsKey(landmark))
                {
                    continue;
                }
                var marker = new GameObject("Transient " + landmark.name);
                // The object starts inactive and stays parented to the chart layer.
                marker.SetActive(false);
                marker.transform.SetParent(Director.Chart, false);
                _transient.Add(landmark, marker.AddComponent<ChartLandmarkObject>());
                added++;
            }
        }

        public void ScoutClearTransient(LandmarkBehaviour landmarkBehaviour)
        {
            ChartLandmarkObject marker;
            if (landmarkBehaviour != null && _transient.TryGetValue(landmarkBehaviour, out marker))
            {
                _transient.Remove(landmarkBehaviour);
                // Unity's equality test treats a destroyed object as null, so a marker already
                // destroyed elsewhere is not destroyed again.
                if (marker != null)
                {
                    Object.Destroy(marker.gameObject);
                }
            }
        }

        public ChartLandmarkObject GetTransientLandmark(LandmarkBehaviour landmark)
        {
            ChartLandmarkObject marker;
            // Returns null for a null landmark or one not marked.
            return landmark != null && _transient.TryGetValue(landmark, out marker) ? marker : null;
        }

        /// <summary>
        /// One marker is pressed at a time: pressing another hides the tooltip of the one before.
        /// </summary>
        public void ObjectPressed(ChartLandmarkObject pressed)
        {
            // Pressing the same marker again does not unpress it.
            if (_pressed != null && _pressed != pressed)
            {
                _pressed.Unpressed();
            }
            _pressed = pressed;
        }

        public Transform GetUiRoot()
        {
            return Director.Chart;
        }

        /// <summary>
        /// An open chart is drawn again from what is found now.
        /// </summary>
        public void RedrawAllFog()
        {
            // Reopening rebuilds the whole screen. This resets the pressed marker, back action and
            // footer count, and returns to the character's current region.
            if (_chartPresenter != null)
            {
                CloseChart();
                ToggleChart();
            }
        }

        private void CloseChart()
        {
            if (_chartPresenter == null)
            {
                return;
            }
            // The pressed marker's tooltip is hidden before the screen is destroyed.
            if (_pressed != null)
            {
                _pressed.Unpressed();
                _pressed = null;
            }
            _chartPresenter.Hide();
            _chartPresenter.Destroy();
            _chartPresenter = null;
            _gameState.InChart = false;
            _gameState.RecentlyInChart = true;
            // The game resumes only when no other panel is open under Director.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
            _runtimeInputHandler.ClearBackAction();
        }
    }
}
