/*
 * Lets the inspector turn a group of particle systems on and off, and can stop them as the object
 * wakes. Stop and Play are passed true, so each system's child systems follow it.
 */
using ModestTree;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Particles
{
    [AddComponentMenu("Skyless Animations/Particles/Animate Particles")]
    public class AnimateParticles : MonoBehaviour
    {
        public ParticleSystem[] Particles;
        public bool StartEnabled = true;

        private void Awake()
        {
            if ( !StartEnabled )
            {
                Particles.ForEach(x => x.Stop(true));
            }
        }

        [ButtonGroup("Tools")]
        public void StopParticles()
        {
            Particles.ForEach(x => x.Stop(true));
        }

        [ButtonGroup("Tools")]
        public void StartParticles()
        {
            Particles.ForEach(x => x.Play(true));
        }
    }
}
