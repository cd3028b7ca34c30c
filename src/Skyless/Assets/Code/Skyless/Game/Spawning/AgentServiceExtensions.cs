using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public static class AgentServiceExtensions
    {
        /// <summary>
        /// Spawns an agent that flies alone: its flock id is its own new id.
        /// </summary>
        public static AgentController Instantiate(this IAgentService agentService, GameObject agentPrefab, Vector3 position, SceneBehaviour sceneBehaviour)
        {
            return agentService.Instantiate(agentPrefab, position, sceneBehaviour, System.Guid.NewGuid().ToString());
        }
    }
}
