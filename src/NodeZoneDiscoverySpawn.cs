/*
 * Spawns discovery objects for a node zone. A position must pass the base check and have no solid
 * collider within the prefab's placement radius. Each accepted spawn is created under the
 * discovery root, optionally given a random spin and tied to the zone's scene, and on disable
 * every object it spawned is destroyed.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using UnityEngine;
using Zenject;

public class NodeZoneDiscoverySpawn : NodeZoneAgentSpawn
{
    [Inject] private Skyless.Assets.Code.Skyless.Game.Services.IInstantiator _instantiator;
    [Inject] private DiscoveryRoot _discoveryRoot;

    public override bool CheckPosition(Vector3 pos, GameObject toSpawn)
    {
        if (!base.CheckPosition(pos, toSpawn))
            return false;
        var discoBehaviour = toSpawn.GetComponent<DiscoveryBehaviour>();

        // A prefab without a DiscoveryBehaviour is never accepted.
        if (discoBehaviour != null)
        {
            var distance = discoBehaviour.placementRadius;

            var hitColliders =
                Physics2D.OverlapCircleAll(pos, distance);
            var positionFree = true;
            foreach (var hitCollider in hitColliders)
            {
                // Only solid colliders block, so a circle that touches only trigger zones still
                // passes.
                if (!hitCollider.isTrigger)
                    positionFree = false;
            }

            return positionFree;
        }

        return false;
    }

    protected override GameObject SpawnObject(GameObject toSpawn, Vector3 pos)
    {
        var instantiatedDiscovery =
            _instantiator.Instantiate<DiscoveryBehaviour>(
                _discoveryRoot.transform, toSpawn);
        instantiatedDiscovery.transform.position = pos;

        if (instantiatedDiscovery.rotate)
            instantiatedDiscovery.transform.eulerAngles =
                new Vector3(0, 0, _randomUtility.RandomFloat() * 360);

        instantiatedDiscovery.Init(-1);
        instantiatedDiscovery.Transient = true;
        instantiatedDiscovery.SceneBehaviour = sceneBehaviour;
        return instantiatedDiscovery.gameObject;
    }


    public new void OnDisable()
    {
        // Base cleanup runs before the spawned objects are destroyed and CleanUp is called.
        base.OnDisable();
        foreach (var o in spawnedObjects) Destroy(o);

        CleanUp();
    }
}
