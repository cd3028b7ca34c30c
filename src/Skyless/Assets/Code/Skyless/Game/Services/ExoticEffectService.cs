/*
 * Turns exotic effect strings from story content into game actions. A region move warps the
 * locomotive at once, while the end-game and depart effects are only stored as pending Action
 * delegates that callers fetch with ReturnGameEndEffect and ReturnReturnAction and invoke later.
 * Each stored action clears its own field when it runs, so its getter returns null afterwards. The
 * depart effect crossfades and then places the locomotive on the outermost segment that lies in
 * the same direction from the region as the locomotive.
 */
using System;
using Priderel.Core;
using Priderel.Core.Result;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Event = Priderel.Core.Event;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ExoticEffectService : IExoticEffectService
    {
        #region Private Variables

        private readonly ILocomotiveService _locomotiveService;
        private readonly ICharacterService _characterService;
        private readonly IWorldDataRepository _worldDataRepository;

        private readonly IDeathInterstitialController _deathController;
        private readonly IUIDirector _uiDirector;
        private readonly ILogger _logger;

		#endregion

		#region Current Actions

		/// <summary>
		/// Both markers are matched against the whole string with ==, so any extra text around them
		/// prevents a match; the region marker below is found with Contains instead.
		/// </summary>
		public const string END_GAME = "[GAME_END_EFFECT]";
		public const string DEPART_THE_GRAVEYARD_OF_STARS = "[DEPART_THE_GRAVEYARD_OF_STARS]";

		private Action _gameEndEffect;
		private Action _returnEffect;

		#endregion

		public ExoticEffectService(IDeathInterstitialController deathController,
			IUIDirector uiDirector,
			ILogger logger,
			ILocomotiveService locomotiveService,
			ICharacterService characterService,
			IWorldDataRepository worldDataRepository)
        {
            _deathController = deathController;
            _uiDirector = uiDirector;
            _logger = logger;
            _locomotiveService = locomotiveService;
            _characterService = characterService;
            _worldDataRepository = worldDataRepository;

            Init();
        }

        /// <summary>
        /// Drops any pending end-game or depart action; the constructor calls it, and calling it
        /// again cancels effects that have not yet run.
        /// </summary>
        public void Init()
	    {
			_gameEndEffect = null;
			_returnEffect = null;
        }

        public CoreResultInfo ProcessExoticEffects(Event theEvent)
        {
            return new CoreResultInfo(true);
        }

        public void ProcessExoticEffectsString(string exoticEffect, IStoryletController storyletController)
        {
            if (exoticEffect == END_GAME)
            {
                _gameEndEffect = EndGame;
            }

            if (exoticEffect == DEPART_THE_GRAVEYARD_OF_STARS)
            {
				_returnEffect = ReturnFade;
            }

	        // Expects the region name after the first comma: "[MOVE_TO_REGION],RegionA" splits
	        // into two chunks and warps to "RegionA" exactly. Nothing is trimmed, so a space after
	        // the comma becomes part of the name. Without a comma, chunks[1] throws.
	        if (exoticEffect.Contains("[MOVE_TO_REGION]"))
	        {
		        var chunks = exoticEffect.Split(',');
		        var regionName = chunks[1];
				
				_locomotiveService.PlayerActor.Warp(regionName);
	        }

		}

		public Action ReturnGameEndEffect()
        {
            return _gameEndEffect;
        }

        private void EndGame()
        {
            _logger.Log("Exotic Effect For End Game Called");
            _uiDirector.Crossfade(FadeTimes.Slow, _deathController.CreationScene);
            _gameEndEffect = null;
        }

        public Action ReturnReturnAction()
        {
            return _returnEffect;
        }

        private void ReturnFade()
        {
	        // Cleared before the crossfade starts, so fetching the action while the fade runs
	        // gives null.
	        _returnEffect = null;

			_uiDirector.Crossfade(FadeTimes.Slow, ReturnHome);
        }

        private void ReturnHome()
        {
	        Segment newSegment = null;
			var smallestAngleDiff = float.MaxValue;
            // Despite its name, this is the offset from the current region's stored position to
            // the locomotive, so the bearing below is the locomotive's direction out from that
            // point.
            Vector2 directionLocoIsTravelling = (Vector2)_locomotiveService.PlayerActor.transform.position - _worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion()).Position;

            // SignedAngle is counter-clockwise positive from the travel direction to up, which is
            // the clockwise bearing from up; wrapping puts it in [0, 360), as the segments' own
            // bearings are. For example, travelling right gives 90.
            float angle = Vector2.SignedAngle(directionLocoIsTravelling, new Vector2(0, 1));
            // For example, travelling left gives a SignedAngle of -90, which becomes 270.
            if (angle < 0f)
            {
                angle = 360f + angle;
            }

            // With a bearing of 90 and segments at 0, 80 and 180, the differences are 90, 10 and
            // 90, so the 80 segment is chosen. A region with no outermost segments leaves
            // newSegment null.
            foreach (var segment in _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().GetOutermostSegments())
	        {
		        // The difference wraps around, so 359 and 1 count as 2 apart.
		        var angleDiff = Math.Abs(Mathf.DeltaAngle(angle, segment.GetRotation()));

				// Starting from float.MaxValue makes the first segment always taken, and the
				// strict comparison keeps the earlier segment on ties.
				if (smallestAngleDiff > angleDiff)
		        {
					newSegment = segment;
					smallestAngleDiff = angleDiff;
		        }
	        }
			
	        // Snaps to the node in the chosen segment's graph that is closest to where the
	        // locomotive is now.
	        var closestNode = (Vector2) newSegment.SkylessScene.ScriptInstance.NodeGraph
		        .GetClosestNode((Vector2)_locomotiveService.PlayerActor.transform.position).GetPosition();

			// Assigning the Vector2 sets z to 0.
			_locomotiveService.PlayerTransform.position = closestNode;
	        // Faces the locomotive opposite its outward bearing, so it points back toward the
	        // region centre (a z rotation turns counter-clockwise, against the bearing).
	        _locomotiveService.PlayerTransform.eulerAngles = new Vector3(0,0, 180f-angle);

		}
    }
}
