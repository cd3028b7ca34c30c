/*
 * Keeps the loaded world around the player in step with the player's position. Initialise
 * generates scenes for available regions, loads the current region and starts music. It also
 * subscribes to ticks: each tick finds the occupied segment, shows segments within the layout
 * distance through the world generator, hides the others, and handles crossing into a new segment.
 * The subscriptions are disposed when the game state signals a return to the title screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UniRx;
using UnityEngine;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    /**
     * This class monitors the location of the player and loads scenes as needed.
     */
    public class WorldManager : IWorldManager
    {
        private readonly ICharacterService _characterService;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IGameState _gameState;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly ILocomotiveService _player;
        private readonly IWorldGenerator _worldGenerator;
        private readonly ITime _time;
        private readonly IConfiguration _configuration;
        private readonly IOnScreenMessageService _onScreenMessageService;
        private readonly IRandomUtility _randomUtility;
        public float MoveTime = 3f;
        /// <summary>
        /// Reentrancy guard for CheckSegmentsLoaded, cleared again when each check finishes.
        /// </summary>
        private bool _changingSegments;
        private IList<IDisposable> _disposables = new List<IDisposable>();

        public WorldManager(ICharacterService characterService, IWorldDataRepository worldDataRepository, IGameState gameState, IMusicService musicService, ISFXService sfxService, ILocomotiveService locoService, IWorldGenerator worldGenerator, ITime time, IConfiguration configuration, IOnScreenMessageService onScreenMessageService, IRandomUtility randomUtility)
        {
            _characterService = characterService;
            _worldDataRepository = worldDataRepository;
            _gameState = gameState;
            _musicService = musicService;
            _sfxService = sfxService;
            _player = locoService;
            _worldGenerator = worldGenerator;
            _time = time;
            _configuration = configuration;
            _onScreenMessageService = onScreenMessageService;
            _randomUtility = randomUtility;
            
            _changingSegments = false;
        }
        
        /// <summary>
        /// Read through the character service on each access, so it always refers to the current
        /// character's world.
        /// </summary>
        private GeneratedWorld _generatedWorld => _characterService.CurrentCharacter.GeneratedWorld;

        /// <summary>
        /// Replaces the subscription list and clears the generator's shown set before anything
        /// loads. A region is generated only when it is marked available, or every region is
        /// generated in editor mode.
        /// </summary>
        public void Initialise()
        {
            _disposables = new List<IDisposable>();
            _worldGenerator.Reset();
            
            foreach (var region in _characterService.CurrentCharacter.GeneratedWorld.Regions)
            {
                var regionData = _worldDataRepository.GetRegion(region);

                if (regionData.Available || _configuration.EditorMode)
                {
                    _worldGenerator.GenerateRegion(region);
                }
            }

            if (!string.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId))
            {
                LoadScenesForRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion());
            }
            else
            {
                LoadScenesForRegion(_generatedWorld.GetCurrentRegion());
            }

            PlayMusicAndAtmos(true);

            // Buffer(1) wraps each tick in a one-item list, so the location check runs once per
            // tick.
            _disposables.Add(_time.WhenTicks.Buffer(1).Subscribe(x => { UpdatePlayerLocation(); }));
            
            // Only a true value triggers disposal of every subscription, including this one.
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x == true).Subscribe(y => { Dispose(); }));
        }

        private void Dispose()
        {
            _disposables.ForEach(x => x.Dispose());
        }
       
        private void WarpPlayerToRegion(Vector2 pos)
        {
            _player.PlayerTransform.position = pos;
        }

        /// <summary>
        /// Does nothing in play-test mode. With no player transform, the check runs with an empty
        /// set of nearby positions, so every shown segment is hidden.
        /// </summary>
        private void UpdatePlayerLocation()
        {
            if (_gameState.PlayTestMode)
            {
                return;
            }
            
            if (_player.PlayerTransform == null)
            {
                CheckSegmentsLoaded(null, null);
                return;
            }
            
            var regionData = _worldDataRepository.GetRegion(_generatedWorld.GetCurrentRegion());
            var segmentPosition = RegionLocationHelper.GetOccupiedSegment(_player.PlayerTransform.position, regionData);
            var newSegment = _generatedWorld.GetCurrentRegion().Segments[segmentPosition.Ring][segmentPosition.Index];
            
            // Visibility is refreshed on every tick, whether or not the occupied segment changed.
            CheckSegmentsLoaded(_player.PlayerTransform, regionData);
            
            // Only a change of ring or index triggers the segment change.
            if (_generatedWorld.GetCurrentSegment().Position.Ring != segmentPosition.Ring ||
                _generatedWorld.GetCurrentSegment().Position.Index != segmentPosition.Index)
            {
                ChangingSegment(newSegment);
            }
        }
        

        //Adds and loads segments near the player, removes and hides segments no longer near the player.
        private void CheckSegmentsLoaded(Transform player, RegionData regionData)
        {
            if (_changingSegments) return;

            _changingSegments = true;

            var playerSegments = new List<SegmentPosition>();

            var region = _generatedWorld.GetCurrentRegion();
            
            //Get the segments around the player
            if (player != null)
            {
                playerSegments =
                    RegionLocationHelper.GetOccupiedSegments(player.position, regionData, _configuration.LayoutDistance).ToList();
            }
            
            //Remove segments that are no longer needed.
            List<SegmentPosition> segmentsToRemove = _worldGenerator.ShownSegments.Except(playerSegments, new SegmentPositionComparer()).ToList();

            //Load new segments
            List<SegmentPosition> segmentsToAdd = playerSegments.Except(_worldGenerator.ShownSegments, new SegmentPositionComparer()).ToList();
            
            foreach (var segmentPosition in segmentsToRemove)
            {
                // Positions beyond the region's ring count or a ring's segment count are dropped
                // from the shown set without a hide.
                if (region.Segments.Count <= segmentPosition.Ring)
                {
                    _worldGenerator.RemoveFromShownSegements(segmentPosition);
                    continue;
                }
                if (region.Segments[segmentPosition.Ring].Count <= segmentPosition.Index)
                {
                    _worldGenerator.RemoveFromShownSegements(segmentPosition);
                    continue;
                }
                
                _worldGenerator.HideSegment(region.Segments[segmentPosition.Ring][segmentPosition.Index]);
            }

            foreach (var segment in segmentsToAdd)
            {
                _worldGenerator.ShowSegment(region.Segments[segment.Ring][segment.Index]);
            }

            _changingSegments = false;
        }

        /// <summary>
        /// Records the new scene's name on the character and shows a random entrance message unless
        /// one is still on screen. It then updates the world's character position and queues the
        /// scene's music. The new segment must have a scene.
        /// </summary>
        private void ChangingSegment(Segment newSegment)
        {
            _characterService.CurrentCharacter.CurrentSkylessScene = newSegment.SkylessScene.Name;
            
            // area change messages

            if (segmentChangeMessage != null)
            {
                // A message that is no longer active and enabled is treated as gone, so a new one
                // can be shown.
                if (!segmentChangeMessage.isActiveAndEnabled)
                {
                    segmentChangeMessage = null;
                }
            }

            if (segmentChangeMessage == null)
            {
                var data = _worldDataRepository.GetScene(newSegment.SkylessScene);

                if (data.EntranceMessages.Count > 0)
                {
                    var message = _randomUtility.RandomTake(data.EntranceMessages);
                    segmentChangeMessage = _onScreenMessageService.Display(message);
                }
            }

            _generatedWorld.UpdateCharacterPosition(newSegment);
            PlayMusicAndAtmos(false);
        }

        public void LoadScenesForRegion(Region region)
        {
            _worldGenerator.LoadRegion(region, null, null);
        }

        /// <summary>
        /// On initial load the music interrupts, with a value of 8 passed through; on a segment
        /// change it is queued. Ambience is set with a value of 1 in both cases.
        /// </summary>
        private void PlayMusicAndAtmos(bool interrupt)
        {
            var skylessScene = _generatedWorld.GetCurrentSegment().SkylessScene;
            var sceneData = _worldDataRepository.GetScene(skylessScene);
            if (interrupt)
            {
                _musicService.PlayInterrupt(sceneData.Music, 8);   
            }
            else
            {
                _musicService.QueueMusic(sceneData.Music);
            }
            _sfxService.SetAtmosphere(sceneData.Ambience, 1f);
        }

        /// <summary>
        /// The last entrance message displayed, kept so a new one is not shown while it is still
        /// active.
        /// </summary>
        private BehaviourScripts.TransientMessage segmentChangeMessage;
    }
}
