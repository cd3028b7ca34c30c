/*
 * Plays a random sound and a particle system at a chosen point by first moving this object there.
 * Awake caches this transform and its parent's, falling back to itself when there is no parent, so
 * Play fires the effect at the parent's current position.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Triggers
{
    [AddComponentMenu("Skyless Animations/Triggers/Sound and Animation")]
    public class TriggerSoundAndAnimation : MonoBehaviour
    {
        public RandomClip Sound;
        public ParticleSystem Particles;

        private Transform _trans;
        private Transform _parentTrans;

        private void Awake()
        {
            _trans = GetComponent<Transform>();
            _parentTrans = _trans.parent ?? _trans;
        }

        public void Play()
        {
            // The cached parent is null only before Awake has run.
            if ( _parentTrans != null )
            {
                PlayAtLocation(_parentTrans.position);
            }
        }

        public void PlayAtLocation(Vector3 p)
        {
            _trans.position = p;
            // Sound and Particles are each optional; whichever is null is skipped.
            if ( Sound != null )
            {
                Sound.PlayRandom();
            }
            if ( Particles != null )
            {
                Particles.Play();
            }
        }
    }
}
