using System;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Skyless.Assets.Code.Skyless.Audio
{
    public class ParticleSFXTrigger : MonoBehaviour
    {
        public RandomClip RandomClip;

        public ParticleSystem particleSystem;
        private int _numberOfParticles;

        // Start is called before the first frame update
        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {
            // Check if the particle system is emitting particles
            var current = particleSystem.particleCount;

            // Plays at most one clip per frame, however many particles spawned.
            if (current > _numberOfParticles && RandomClip != null && particleSystem.isEmitting)
            {
                RandomClip.PlayRandom();
            }

            // Stored every frame, so a count that falls as particles die lowers the baseline.
            _numberOfParticles = current;
        }
    }
}
