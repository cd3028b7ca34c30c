/*
 * Ties a spawned agent to its AgentController, its scene and its removal. Awake hands this
 * behaviour to the controller. ShouldDespawn reports true when the controller has no current
 * passion, while Despawn removes the agent only once its distance from the player exceeds the
 * configured SpawnDistance. Remove unregisters the agent from the node graph, disposes the
 * optional Timer and destroys the game object.
 */
#region

using System;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UniRx;
using UnityEngine;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

#endregion

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    /// <summary>
    ///   The behaviour on a spawned character
    /// </summary>
    public class AgentBehaviour : MonoBehaviour
    {
        public AgentController AgentController;

        [Inject]
        private IConfiguration _configuration;

        [Inject]
        private ILocomotiveService _player;
        [Inject]
        private IQualityRepository _qualityRepository;
        [Inject]
        private ICharacterService _characterService;
        [HideInInspector]
        public string FlockUniqueId;
        [Inject]
        private ILogger _logger;
		
        public SceneBehaviour SceneBehaviour { get; set; }

        public IDisposable Timer { get; set; }

        public void Awake()
        {
            // AgentController must be assigned before Awake, or this call throws.
            AgentController.StoreAgentBehaviourReference(this);
        }

        public void RegisterConfiguration( SceneBehaviour sceneBehaviour )
        {
            SceneBehaviour = sceneBehaviour;
        }

        /// <summary>
        /// Depends only on whether the controller has a current passion; distance is checked
        /// separately in Despawn.
        /// </summary>
        public bool ShouldDespawn()
        {
            if (AgentController.CurrentPassion == null)
            {
                _logger.Log("Agent beyond despawn distance and has no passion");
                return true;
            }
            else
            {
                return false;
            }
        }

        private float DistanceToPlayer()
        {
            // Distance in the x/y plane; the Vector2 conversion ignores z.
            return Vector2.Distance(transform.position, _player.PlayerTransform.position);
        }

        private int DespawnDistance()
        {
            // The despawn radius is the configured SpawnDistance.
            var distance = _configuration.SpawnDistance;
            return distance;
        }

        private bool OutOfRange()
        {
            return DistanceToPlayer() > DespawnDistance();
        }

        public bool Despawn()
        {
            if (OutOfRange())
            {
                Remove();
                return true;
            }
            return false;
        }
        public void Remove()
        {
            // Unregisters from the node graph before the object is destroyed; Timer may be null
            // when none was set.
            AgentController.NodeGraphUnregister();
            if (Timer != null)
            {
                Timer.Dispose();
            }
            Destroy(gameObject);
        }
    }
}
