/*
 * Destroys a piece of terrain: it disables every 2D collider on this object, hides the terrain and
 * shadow-caster objects, and plays the destruction effect.
 */
using ModestTree;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Art.Animations.Triggers;

#pragma warning disable 649
namespace Skyless.Assets.Code.Skyless.Art.Interactions
{
    [RequireComponent(typeof(Collider2D))]
    public class DestructableTerrain : MonoBehaviour
    {
        private Collider2D[] _colliders;
        public GameObject Terrain;
        public GameObject shadowcaster;
        public VFXTrigger Destruction = null;

        private void Awake()
        {
            _colliders = GetComponents<Collider2D>();
        }
        
        public void BlowUp()
        {
            _colliders.ForEach(x => x.enabled = false);
            Terrain.SetActive(false);
            // The callback is assigned before Trigger, so the whole object is destroyed once the
            // effect's particles and sound have finished.
            Destruction.OnCompleted = () =>
            {
                Destroy(gameObject);
            };
            Destruction.Trigger();
            shadowcaster.SetActive(false);
        }
    }
}
