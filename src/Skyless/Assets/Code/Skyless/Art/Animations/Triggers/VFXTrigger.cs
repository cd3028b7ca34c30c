/*
 * Fires a one-time effect: it plays a random sound and shows the effects container. It then waits
 * until every particle system has stopped and the sound has finished before raising OnCompleted.
 * Triggered is never cleared here, so only the first Trigger call has any effect.
 */
using System;
using System.Collections;
using System.Linq;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Sirenix.OdinInspector;
using UnityEngine;

#pragma warning disable 649
namespace Skyless.Assets.Code.Skyless.Art.Animations.Triggers
{
    [AddComponentMenu("Skyless Animations/Triggers/Sound and Particles")]
    public class VFXTrigger : MonoBehaviour
    {
        public RandomClip Sound;
        public GameObject FXContainer;
        public ParticleSystem[] Particles;

        public Action OnCompleted;
        private bool Triggered = false;
        
        [Button("Trigger Effect")]
        public void Trigger()
        {
            if ( Triggered )
            {
                return;
            }
            Triggered = true;
            if ( Sound != null )
            {
                Sound.PlayRandom();
            }
            FXContainer.SetActive(true);
            StartCoroutine(WaitAndCallback());
        }


        private IEnumerator WaitAndCallback()
        {
            // Polls once per frame. With an empty Particles array only the sound is waited on, and
            // a one-shot RandomClip reports that it is not playing, so it is never waited for.
            while ( Particles.Any(x => !x.isStopped) || (Sound != null && Sound.IsPlaying) )
            {
                yield return null;
            }
            // OnCompleted is read only here, so it must be set before the wait ends for it to be
            // called.
            if ( OnCompleted != null )
            {
                OnCompleted();
            }
        }
    }
}
