/*
 * Builds a new world from the repository's region data, assigns scenes to undiscovered segments
 * ring by ring, and loads a region's scenes behind a fullscreen loading panel. Loading happens in
 * two phases. The three-argument LoadRegion stores the target region and callbacks and opens the
 * panel. The panel's fade-in callback then runs the parameterless LoadRegion, which unloads the
 * old region's scenes and passes loading models to the scene loader, and the scene loader reports
 * progress to UpdateScreen. A set of shown segment positions is shared with ShowSegment,
 * HideSegment and the world manager, and it is cleared when the region changes and on Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.Utilities;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Loading;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    /**
     * This class provides the methods to generate worlds and load locations in those world as needed
     */
    public partial class WorldGenerator : Controller, IWorldGenerator
    {
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly ISceneLoader _sceneLoader;
        private readonly IRandomUtility _randomUtility;
        private readonly ILogger _logger;
        private bool _isLogging;
        private readonly IConfiguration _configuration;
        private readonly IPresenterFactory<IFullscreenPanelPresenter> _fullscreenPresenterFactory;
        private readonly IPresenterFactory<IBasicLoadingScreenPresenter> _basicLoadingPresenterFactory;
        private readonly ISFXService _sfxService;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly ISkyboxController _skyboxController;
        
        public WorldGenerator(IWorldDataRepository worldDataRepository, ISceneLoader sceneLoader, IRandomUtility randomUtility, ILogger logger, IConfiguration configuration, IPresenterFactory<IFullscreenPanelPresenter> fullscreenPresenterFactory, IPresenterFactory<IBasicLoadingScreenPresenter> basicLoadingPresenterFactory, ISFXService sfxService, MetaNodeGraph metaNodeGraph, ISkyboxController skyboxController)
        {
            _worldDataRepository = worldDataRepository;
            _sceneLoader = sceneLoader;
            _randomUtility = randomUtility;
            _logger = logger;
            _configuration = configuration;
            _fullscreenPresenterFactory = fullscreenPresenterFactory;
            _basicLoadingPresenterFactory = basicLoadingPresenterFactory;
            _sfxService = sfxService;
            _metaNodeGraph = metaNodeGraph;
            _skyboxController = skyboxController;

            // The shown-segment set is created here so it exists before any load, show or hide
            // call adds to it or reads it.
            _shownSegments = new HashSet<SegmentPosition>();
        }
        
        /// <summary>
        /// Collects every undiscovered segment across all rings and clears its scene, then
        /// generates each one; discovered segments keep their scenes. Clearing first means only
        /// discovered segments count as already placed when the first segment of a ring picks its
        /// scene.
        /// </summary>
        public void GenerateRegion(Region region)
        {
            List<Segment> segments = new List<Segment>();
            
            //Get all undiscovered segments
            foreach (var segmentList in region.Segments)
            {
                foreach (var segment in segmentList)
                {
                    if (!segment.Discovered)
                    {
                        segment.SkylessScene = null;
                        
                        segments.Add(segment);
                    }
                }
            }
            
            // Generation runs after the full clearing pass, so each newly assigned scene counts as
            // placed for later segments in the same ring.
            segments.ForEach(GenerateSegment);
        }
        
        private Region _currentRegion;
        private IBasicLoadingScreenPresenter _basicLoadingScreenPresenter;
        private IFullscreenPanelPresenter _fullscreenPanelPresenter;
        private SkyboxSceneBehaviour _skyboxSceneBehaviour;
        private GameObject _procGenStash;
        private const int MaxPlacementAttempts = 2000;
        private Region _newRegion;
        private Action _beginLoadCallBack;
        private Action _endLoadCallBack;

        /// <summary>
        /// Guards against overlapping loads. It is set by the first LoadRegion and cleared when the
        /// panel is dismissed, either on the same-region early return or when progress reaches 1.
        /// </summary>
        private bool Loading;
        
        /// <summary>
        /// While a load is in progress, a call is dropped without storing its region or callbacks.
        /// The real work waits until the panel's fade-in completes and calls the parameterless
        /// overload.
        /// </summary>
        public void LoadRegion(Region region, Action beginCallback, Action endCallBack)
        {
            if (Loading)
            {
                return;
            }

            Loading = true;
            _newRegion = region;
            
            _fullscreenPanelPresenter = _fullscreenPresenterFactory.Create(Director.Creation);
            // The loading screen is created inside the fullscreen panel's container, so the panel
            // has to exist first.
            _basicLoadingScreenPresenter = _basicLoadingPresenterFactory.Create(_fullscreenPanelPresenter.FullscreenContainer);
            
            _basicLoadingScreenPresenter.SetImageAndTip();
            _fullscreenPanelPresenter.SetFadeInCallback(LoadRegion);
            
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);
            
            _beginLoadCallBack = beginCallback;
            _endLoadCallBack = endCallBack;
        }

        /// <summary>
        /// Runs as the fade-in callback and uses the region stored by the first overload. If that
        /// region is already current it removes the screen and returns early, so neither callback
        /// fires.
        /// </summary>
        public void LoadRegion()
        {
            var region = _newRegion;
            
            if (_currentRegion == region)
            {
                _sfxService.ChangeSnapshot(SnapshotType.Default);
                var samePanel = _fullscreenPanelPresenter;
                samePanel.FadeAndDestroy(() => samePanel.Destroy());
                Loading = false;
                return;
            }
            if (_beginLoadCallBack != null)
            {
                _beginLoadCallBack();
            }
            
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);
            
            if (_currentRegion != null)
            {
                // Clears the skybox, unloads every outgoing segment that has a live script
                // instance, and then clears the meta node graph and the shown set, so the new
                // region starts with nothing shown.
                _skyboxController.ClearSkybox();
                
                foreach (Segment segment in _currentRegion.SegmentList())
                {
                    // Segments of the old region without a scene have nothing to unload.
                    if (segment.SkylessScene != null && segment.SkylessScene.ScriptInstance != null)
                    {
                        segment.SkylessScene.ScriptInstance.UnloadScene();
                    }
                }
                
                //Clear the old Meta Nodegraph
                _metaNodeGraph.ClearMetaNodeGraph();
                _shownSegments.Clear();
            }

            // Set before loading starts, so a repeated request for this region takes the
            // early-return path.
            _currentRegion = region;

            var loadingModels = new List<SceneLoadingModel>();
            
            var regionData = _worldDataRepository.GetRegion(region);
            
            // When the region names a skybox scene, it is loaded first, at the region's position,
            // with zero rotation and no SkylessScene attached.
            if (!regionData.SkyboxScene.IsNullOrWhitespace())
            {
                var skyboxSceneData = new SceneData();
                skyboxSceneData.Region = region.WorldRegion;
                skyboxSceneData.SceneName = regionData.SkyboxScene;
                
                loadingModels.Add(new SceneLoadingModel(null, skyboxSceneData, _worldDataRepository.GetRegion(region).Position, 0f));
            }
            
            foreach (var segment in region.SegmentList())
            {
                if (segment.SkylessScene == null) continue;
                
                // Each segment is rotated by its index times its ring's arc; for example, an arc
                // of 45 and index 3 give 135. Its position is the scene's offset plus the region's
                // position.
                var angle = GeographyConstants.GetSegmentArc(segment.ParentRegion.WorldRegion, segment.Position.Ring);
                
                var sceneData = _worldDataRepository.GetScene(segment.SkylessScene);
                
                // A segment whose scene has no data is not loaded, but its position is still
                // recorded as shown.
                if (sceneData != null)
                {
                    loadingModels.Add(new SceneLoadingModel(segment.SkylessScene, sceneData, segment.SkylessScene.Position + _worldDataRepository.GetRegion(region).Position, (segment.Position.Index * angle)));
                }
                
                _shownSegments.Add(segment.Position);
            }
            
            _sceneLoader.LoadSceneCollection(loadingModels, UpdateScreen);
        }

        /// <summary>
        /// Shows progress as a truncated percentage; for example, 0.987 displays 98%. At 1 or more
        /// it restores the default snapshot, fades out the panel, clears Loading and fires the end
        /// callback.
        /// </summary>
        public void UpdateScreen(float progress)
        {
            _basicLoadingScreenPresenter.PercentageText.text = (int)(progress * 100) + "%";

            if (progress >= 1)
            {
                _sfxService.ChangeSnapshot(SnapshotType.Default);
                // The panel is copied to a local so the lambda destroys this panel even if a later
                // load replaces the field.
                var panel = _fullscreenPanelPresenter;
                panel.FadeAndDestroy(() => panel.Destroy());
                
                Loading = false;
                
                if (_endLoadCallBack != null)
                {
                    _endLoadCallBack();
                }  
            }
        }

        /// <summary>
        /// Clears the segment, then assigns a scene only if it is undiscovered. Ring 0 takes the
        /// region's center scene. Rings 1 and 2 draw an unplaced scene from the inner or outer
        /// pool. Any other ring, or a pool with nothing left, leaves the segment without a scene.
        /// </summary>
        public void GenerateSegment(Segment segment)
        {
            segment.Clear();
            
            var regionData = _worldDataRepository.GetRegion(segment.ParentRegion);

            if (!segment.Discovered)
            {
                var placedAreas = new List<SceneData>();
                
                //Get all the pre-generated Areas
                foreach (var area in segment.ParentRegion.Segments[segment.Position.Ring].Where(x => x.SkylessScene != null))
                {
                    placedAreas.Add(_worldDataRepository.GetScene(area.SkylessScene));
                }
                
                SceneData sceneData = null;
                
                if (segment.Position.Ring == 0) //Center
                {
                    sceneData = regionData.CenterSceneData;
                }
                
                else if (segment.Position.Ring == 1) //Inner
                {
                    sceneData = GetSceneDataForSegment(regionData.InnerSceneData, placedAreas);
                }
                
                else if (segment.Position.Ring == 2) //Outer
                {
                    sceneData = GetSceneDataForSegment(regionData.OuterSceneData, placedAreas);
                }
                
                if (sceneData != null)
                {
                    segment.AddScene(new SkylessScene(segment, sceneData, Vector2.zero, false));
                }
            }
        }
        
        /// <summary>
        /// Returns null for a missing or empty pool, or when the placed count equals the pool size.
        /// Otherwise it draws random indexes until one hits an entry that is not placed. With a
        /// pool of 4 and 1 placed, each draw has a 3 in 4 chance of ending the loop. The size check
        /// compares counts only, so placed entries are expected to be distinct members of this
        /// pool.
        /// </summary>
        private SceneData GetSceneDataForSegment(SceneData[] sceneDatas, List<SceneData> placedDatas)
        {
            if (sceneDatas == null) return null;
            if (sceneDatas.Length == 0) return null;
            if (sceneDatas.Length == placedDatas.Count) return null;

            int randomIndex;

            //Get a random index that isn't already in the placed areas, there's probably a better way to do this.
            do
            {
                randomIndex = _randomUtility.RandomInt(sceneDatas.Length);
            } while (placedDatas.Contains(sceneDatas[randomIndex]));
                
            return sceneDatas[randomIndex];
        }
        
        /// <summary>
        /// Reactivates the segment's loaded scene object and records its position. A segment with
        /// no scene or no instance is not recorded, so the next check offers it again.
        /// </summary>
        public void ShowSegment(Segment segment)
        {
            if (segment.SkylessScene != null && segment.SkylessScene.ScriptInstance != null)
            {
                segment.SkylessScene.ScriptInstance.gameObject.SetActive(true);
                _shownSegments.Add(segment.Position);
            }
        }

        /// <summary>
        /// Drops a position from the shown set without touching any scene; it is used for positions
        /// that no longer map to a segment.
        /// </summary>
        public void RemoveFromShownSegements(SegmentPosition segmentPosition)
        {
            _shownSegments.Remove(segmentPosition);
        }

        /// <summary>
        /// Removes the agent of every actor in the segment's node graph, then deactivates the scene
        /// object and forgets the position. The segment must have a scene, because its script
        /// instance is read directly.
        /// </summary>
        public void HideSegment(Segment segment)
        {
            if (segment.SkylessScene.ScriptInstance != null)
            {
                //Hide all Actors in Segment
                NodeGraph nodeGraph = segment.SkylessScene.ScriptInstance.NodeGraph;
                if (nodeGraph != null && nodeGraph.Actors != null)
                {
                    // Iterating from the end keeps the loop valid if removing an agent shrinks the
                    // Actors list.
                    for (int i = nodeGraph.Actors.Count - 1; i >= 0; i--)
                    {
                        Actor actor = nodeGraph.Actors[i];
                        // The agent may be on the actor's own object or on one of its parents.
                        Spawning.AgentBehaviour agent = actor.gameObject.GetComponent<Spawning.AgentBehaviour>() ?? actor.gameObject.GetComponentInParent<Spawning.AgentBehaviour>();
                        if (agent != null)
                        {
                            agent.Remove();
                        }
                    }
                }
                
                segment.SkylessScene.ScriptInstance.gameObject.SetActive(false);
                _shownSegments.Remove(segment.Position);
            }
        }
        
        public IEnumerable<SegmentPosition> ShownSegments => _shownSegments;
        /// <summary>
        /// Creates one world entry per repository region and places the character at ring 0, index
        /// 0 of the first region. It then generates that center segment and marks it discovered.
        /// First throws if the repository returns no regions.
        /// </summary>
        public GeneratedWorld GenerateNewWorld()
        {
            var regions = _worldDataRepository.GetAllRegions();
            
            var world = new GeneratedWorld();
            
            //Create an entry for each region in the dictionary
            foreach (RegionData regionData in regions)
            {
                world.AddRegion(regionData, _configuration);
            }
            
            
            //Set the current location for the character
            var startingArea = regions.First();
            world.CurrentRegionId = startingArea.Id;
            world.CurrentSegmentPosition = new SegmentPosition(0, 0);
            
            
            //Set the starting segment as discovered
            GenerateSegment(world.GetCurrentSegment());
            // Marked discovered only after generation, because GenerateSegment assigns a scene
            // only to undiscovered segments.
            world.GetCurrentSegment().Discovered = true;

            return world;
        }

        /// <summary>
        /// Forgets all shown positions without hiding any scene objects.
        /// </summary>
        public void Reset()
        {
            _shownSegments.Clear();
        }
        
        private HashSet<SegmentPosition> _shownSegments;
    }
}
