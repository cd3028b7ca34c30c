/*
 * Creates agents through the dependency container under a common root and records the scene
 * behaviour each agent belongs to. Callers can then ask whether a scene still has agents, or
 * despawn a scene's agents as a group. Instantiate adds entries, the removal method and
 * DespawnScene take them out, and AnySpawnedInScene only reads them.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public class AgentService : IAgentService
    {
        private readonly DiContainer _diContainer;
        private readonly ITime _time;
        private readonly IConfiguration _configuration;
        private readonly ILogger _logger;
        private readonly AgentRoot _agentRoot;
        private bool _isLogging;

        /// <summary>
        /// One entry per spawned agent, mapping it to the scene it was spawned for.
        /// </summary>
        private readonly Dictionary<AgentBehaviour, SceneBehaviour>
            _agentsInScenes;

        public AgentService(DiContainer diContainer, ITime time,
            IConfiguration configuration, ILogger logger,
            AgentRoot agentRoot)
        {
            _diContainer = diContainer;
            _time = time;
            _configuration = configuration;
            _logger = logger;
            _agentRoot = agentRoot;
            _agentsInScenes =
                new Dictionary<AgentBehaviour, SceneBehaviour>();
        }

        public bool AnySpawnedInScene(SceneBehaviour sceneBehaviour)
        {
            // A linear scan over all tracked agents; false when none are tracked.
            return _agentsInScenes.Any(x =>
                x.Value == sceneBehaviour);
        }

        public bool RemoveAgentFromFlockReturnIsLastAgentInFlock(
            AgentBehaviour agentToRemove)
        {
            // Removing an agent that is not tracked does nothing, and the method returns true
            // either way.
            _agentsInScenes.Remove(agentToRemove);
            return true;
        }

        public AgentController Instantiate(GameObject agentPrefab,
            Vector3 position, SceneBehaviour sceneBehaviour, string flockId)
        {
            // Agents sit on the z = 0 plane, whatever position the caller passes.
            position.z = 0;
            var agent = _diContainer.InstantiatePrefabForComponent
                <AgentBehaviour>(agentPrefab, _agentRoot.transform);

            // The spawned root sits at the origin and only the controller, found on the root or a
            // child, is moved, so its home point equals the requested position.
            agent.transform.position = Vector3.zero;
            agent.FlockUniqueId = flockId;
            var agentController = agent.GetComponent<AgentController>() ??
                                  agent.GetComponentInChildren<
                                      AgentController>();
            agentController.transform.position = position;
            agentController.homePoint = position;

            // Each call creates a new agent, so Add never meets a duplicate key.
            _agentsInScenes.Add(agent, sceneBehaviour);

            agent.RegisterConfiguration(sceneBehaviour);

            return agentController;
        }

        /// <summary>
        /// The matches are copied with ToList first, because removing entries while enumerating the
        /// dictionary itself would throw. An agent still within range of the player is neither
        /// destroyed nor dropped from tracking.
        /// </summary>
        public void DespawnScene(SceneBehaviour sceneBehaviour)
        {
            var agentsInScene = _agentsInScenes.Where(x =>
                x.Value == sceneBehaviour).ToList();
            foreach (var agentInScene in agentsInScene)
            {
                // When Despawn returns false the entry is kept, so a later call for the same scene
                // tries that agent again.
                if (agentInScene.Key.Despawn())
                {
                    _agentsInScenes.Remove(agentInScene.Key);
                }
            }
        }
    }
}
