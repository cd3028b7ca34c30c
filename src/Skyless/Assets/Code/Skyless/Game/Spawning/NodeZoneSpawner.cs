/*
 * Base MonoBehaviour that spawns groups of objects onto the path nodes of a NodeZone on the same
 * GameObject. While enabled it ticks on a buffered game-time stream. Each tick prunes destroyed
 * objects and, only when none of its earlier spawns remain, rolls against the local and global
 * spawn rates. On a pass it picks a weighted SpawnGroup open to the current character and places
 * the group's members on shuffled nodes that pass CheckPosition. Subclasses do the actual creation
 * in SpawnObject. Start or ForceSetupSpawn must find the NodeZone before any tick can spawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Procgen;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UniRx;
using UnityEngine;
using Zenject;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssocExtensions;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public abstract class NodeZoneSpawner : MonoBehaviour
    {      
        public List<SpawnGroup> SpawnGroups;
        [Sirenix.OdinInspector.InfoBox("If period is set to -1 then the default value in the configuration will be used instead")]
        public int period = -1;

        public const int SPAWN_GROUP_DESPAWN_CHECK_SECONDS = 60;

        [Range(0, 100)]
        public int SpawnRate = 100;

        /// <summary>
        /// Tracks this spawner's live spawns, and a new group is rolled only once this list is
        /// empty.
        /// </summary>
        protected List<GameObject> spawnedObjects = new List<GameObject>();

        [Inject]
        protected IRandomUtility _randomUtility;
        [Inject]
        protected ITime _time;
        [Inject]
        private ICharacterService _characterService;
        [Inject]
        private DiContainer _diContainer;
        [Inject]
        private AgentRoot _agentRoot;
        [Inject]
        protected IAgentService _agentService;
        [Inject]
        protected IConfiguration _configuration;
        [Inject]
        private ILocomotiveService _player;

        protected SceneBehaviour sceneBehaviour;

        private NodeZone nodeZone;
        private IDisposable observable;

        private void Start()
        {            
            if (spawnedObjects == null)
            {
                spawnedObjects = new List<GameObject>();
            }
            nodeZone = gameObject.GetComponent<NodeZone>();
            sceneBehaviour = gameObject.GetComponentInParent<SceneBehaviour>();
        }

        /// <summary>
        /// On the first enable Unity calls OnEnable before Start, so nodeZone is still null and
        /// this Tick does nothing unless ForceSetupSpawn ran earlier. Buffer(n) emits once per n
        /// time ticks, so Tick then runs every period ticks, or every DefaultSpawnPeriod ticks when
        /// period is -1.
        /// </summary>
        private void OnEnable()
        {
            //Attempt first spawn
            Tick();
            observable = _time.WhenTicks.Buffer(period == -1 ? _configuration.DefaultSpawnPeriod : period).Subscribe(x=> Tick());
        }

        public void OnDisable()
        {
            // Ends the tick subscription so a disabled spawner stops spawning; the next OnEnable
            // makes a new one.
            observable.Dispose();
        }


        /// <summary>
        /// Does the same lookups as Start and ticks at once, so spawning can happen before Start
        /// has run.
        /// </summary>
        public void ForceSetupSpawn()
        {
            if (spawnedObjects == null)
            {
                spawnedObjects = new List<GameObject>();
            }
            nodeZone = gameObject.GetComponent<NodeZone>();
            sceneBehaviour = gameObject.GetComponentInParent<SceneBehaviour>();
            Tick();
        }

        private void Update()
        {
        }
        
        public void Tick()
        {
            if (nodeZone != null)
            {
                //Remove anything that has been destroyed 
                List<GameObject> objectsToRemove = new List<GameObject> ();
                foreach (var obj in spawnedObjects)
                {
                    // Uses Unity's overloaded equality, under which a destroyed object equals null
                    // although the list still holds the reference.
                    if (obj.Equals(null))
                    {
                        objectsToRemove.Add(obj);
                    }
                }
                foreach (var obj in objectsToRemove)
                {
                    spawnedObjects.Remove(obj);
                }
                if (spawnedObjects.Count == 0)
                {
                    // The roll must not exceed this zone's SpawnRate multiplied by the configured
                    // GlobalSpawnRate, with all three values passed through ToPercent.
                    var shouldSpawn = (_randomUtility.RandomPercent().ToPercent() <= SpawnRate.ToPercent() * _configuration.GlobalSpawnRate.ToPercent());
                    if (shouldSpawn)
                    {
                        var toSpawn = GetSpawngroup();
                        if (toSpawn != null)
                        {
                            SpawnAgents(toSpawn, nodeZone.Nodes);
                        }
                    }
                }
                CleanUp();
            }
        }
        /// <summary>
        /// Every spot is rejected while there is no player transform; otherwise only spots farther
        /// from the player than SpawnDistance pass. Subclasses may override this to add rules.
        /// </summary>
        public virtual bool CheckPosition(Vector3 pos, GameObject toSpawn)
        {
            var playerTransform = _player.PlayerTransform;
            if(playerTransform == null)
            {
                return false;
            }
            return Vector3.Distance(playerTransform.position, pos) > _configuration.SpawnDistance;
        }
        /// <summary>
        /// Keeps only the groups whose quality requirements the current character meets, and if any
        /// of those is Dominant, only the Dominant ones stay. The draw is weighted by Weighting, so
        /// weights 1 and 3 give the second group three times the first's chance. Tick handles a
        /// null result.
        /// </summary>
        private SpawnGroup GetSpawngroup()
        {
            var validSpawnGroups = SpawnGroups.Where(x => x.OpenFor(_characterService.CurrentCharacter)).ToList();
            if (validSpawnGroups.Any(x => x.Dominant))
            {
                validSpawnGroups = validSpawnGroups.Where(x => x.Dominant).ToList();
            }

            var weighted = validSpawnGroups.Select(x => new Weighted<SpawnGroup>(x.Weighting, x));
            return _randomUtility.GetByRandomWeighted(weighted.Cast<IWeighted<SpawnGroup>>());        
        }

        protected void CleanUp()
        {
            for (var i = spawnedObjects.Count -1; i >= 0; i--)
            {
                if (spawnedObjects[i] == null)
                {
                    spawnedObjects.RemoveAt(i);
                }
            }
        }
        
        /// <summary>
        /// Acts only when the group is no longer open for the current character, destroying the
        /// given objects and disposing the scene's Timer. The sceneBehaviour parameter hides the
        /// field of the same name.
        /// </summary>
        public void TryDespawn(SceneBehaviour sceneBehaviour, SpawnGroup spawnGroup, List<GameObject> objects)
        {
            if (!spawnGroup.OpenFor(_characterService.CurrentCharacter))
            {
                foreach (var spawnedObject in objects)
                {
                    Destroy(spawnedObject);
                }

                if (sceneBehaviour.Timer != null)
                {
                    sceneBehaviour.Timer.Dispose();
                }
            }
        }
        
        protected void SpawnAgents(NodeZoneSpawner.SpawnGroup spawnGroup, IList<PathNode> emptyNodes)
        {
            //Here we fiddle with the order in which path nodes are tested, to get a more random (organic) result
            emptyNodes = emptyNodes.OrderByRandom().ToList();
            // One cursor is shared by every agent in the group, so each shuffled node is tried at
            // most once per call, and a node rejected by CheckPosition is used up as well.
            var currentNode = 0;

            var failedSpawns = 0;
            foreach (var agent in spawnGroup.ToSpawn)
            {
                int attempts = 0;
                bool success = false;
                // Each agent gets at most SpawnPlacementAttempts nodes. Example with 5 nodes and 2
                // attempts: if node 0 fails and node 1 succeeds for the first agent, the second
                // agent starts at node 2. Once the nodes run out, any remaining agents fail
                // without trying.
                while (!success && currentNode < emptyNodes.Count && attempts < _configuration.SpawnPlacementAttempts)
                {
                    if (CheckPosition(emptyNodes[currentNode].GetPosition(), agent))
                    {
                        spawnedObjects.Add(SpawnObject(agent, emptyNodes[currentNode].GetPosition()));
                        success = true;
                    }
                    currentNode++;
                    attempts++;
                }

                if (!success)
                {
                    Debug.Log("Failed to spawn " + agent.name);
                    failedSpawns++;
                }                
            }

            if (failedSpawns > 0)
            {
                Debug.Log($"{gameObject.name} Failed {failedSpawns}/{spawnGroup.ToSpawn.Count} Spawns ({gameObject.scene.name})");
            }
        }

        /// <summary>
        /// Subclass hook that creates the object at pos. The returned object is the one Tick later
        /// watches for destruction.
        /// </summary>
        protected abstract GameObject SpawnObject(GameObject toSpawn, Vector3 pos);

        /// <summary>
        /// An inspector-edited set of prefabs spawned together, with the quality requirements that
        /// gate it and its weight in the random draw.
        /// </summary>
        [Serializable]
        public class SpawnGroup : IRequiresQualities, IWeighted<SpawnGroup>
        {
            [Range(1, 50)]
            public int Weighting = 1;

            public List<GameObject> ToSpawn;
            public List<EditableQualityRequirement> QualitiesRequired;
            public bool Transient;
            public bool Dominant;

            /// <summary>
            /// Requirements are edited only in the inspector, and both mutators throw.
            /// </summary>
            public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
            {
                throw new NotSupportedException();
            }

            public void RemoveQualityRequired(Quality q)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Converts the inspector entries into core requirement objects on each access.
            /// </summary>
            IEnumerable<global::Priderel.Core.QAssoc.BaseClasses.BaseQRequirement>
                IRequiresQualities.QualitiesRequired => QualitiesRequired.Select(x => x.AsQRequirement());

            /// <summary>
            /// True when the character meets the converted requirements, checked through the core
            /// OpenFor extension.
            /// </summary>
            public bool OpenFor(IPossessesQualities c)
            {
                return ((IRequiresQualities)this).QualitiesRequired.OpenFor(c);
            }

            int IWeighted<SpawnGroup>.Weight => Weighting;
            SpawnGroup IWeighted<SpawnGroup>.Item => this;
        }
    }
}
