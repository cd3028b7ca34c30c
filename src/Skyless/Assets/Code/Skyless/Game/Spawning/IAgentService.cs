/*
 * Creates AgentController instances from a prefab at a position. Each agent is tied to a
 * SceneBehaviour and a flock id, so agents can later be checked or despawned per scene.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public interface IAgentService
    {
        AgentController Instantiate(GameObject agentPrefab, Vector3 position,
            SceneBehaviour sceneBehaviour, string flockId);

        bool AnySpawnedInScene(SceneBehaviour sceneBehaviour);
        void DespawnScene(SceneBehaviour sceneBehaviour);
        /// <summary>
        /// Removes an agent and returns a bool about its flock in one call, so callers need no
        /// second query.
        /// </summary>
        bool RemoveAgentFromFlockReturnIsLastAgentInFlock(AgentBehaviour agentToRemove);
    }
}
