using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Procgen
{
    /// <summary>
    /// An area of a scene where things are spawned: the path nodes of the scene's graph within
    /// Radius of it. Its spawners fill those nodes.
    /// </summary>
    public class NodeZone : MonoBehaviour
    {
        public float Radius = 1000f;

        public List<PathNode> Nodes
        {
            get
            {
                var graph = GetComponentInParent<NodeGraph>();
                if (graph == null || graph.Nodes == null)
                {
                    return new List<PathNode>();
                }
                return graph.Nodes
                    .Where(x => Vector2.Distance(x.GetPosition(), transform.position) <= Radius)
                    .ToList();
            }
        }

        /// <summary>
        /// Runs a spawn check on every spawner of the zone at once.
        /// </summary>
        public void Spawn()
        {
            foreach (var spawner in GetComponents<NodeZoneSpawner>())
            {
                spawner.ForceSetupSpawn();
            }
        }
    }
}
