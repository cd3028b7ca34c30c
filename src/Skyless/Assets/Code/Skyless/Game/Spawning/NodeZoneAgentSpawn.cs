/*
 * A node-zone spawner that creates its objects as agents through the agent service, passing in the
 * spawner's scene behaviour, and returns the spawned agent's game object.
 */
using Skyless.Assets.Code.Skyless.AI;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public class NodeZoneAgentSpawn : NodeZoneSpawner
    {
        protected override GameObject SpawnObject(GameObject toSpawn, Vector3 pos)
        {
            var agent = _agentService.Instantiate(toSpawn, pos, sceneBehaviour);
            return agent.gameObject;
        }
    }
}
