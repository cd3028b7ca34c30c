using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// An area of a scene where agents are spawned (a NodeZone with its NodeZoneAgentSpawn): where
    /// it lies relative to the scene, how far it reaches, and the groups its spawner draws from.
    /// </summary>
    [Serializable]
    public class NodeZoneData
    {
        public Vector2 Position;
        public float Radius = 1000f;
        public List<NodeZoneSpawner.SpawnGroup> SpawnGroups = new List<NodeZoneSpawner.SpawnGroup>();
    }
}
