/*
 * Zenject pool of AudioSources: despawning stops a source and deactivates its GameObject, and
 * Reinitialize is overridden to do nothing.
 */
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Pools {
    public class SFXSourcePool : MonoMemoryPool<AudioSource> {
        protected override void OnDespawned(AudioSource item)
        {
            item.Stop();
            item.gameObject.SetActive(false);
        }
        
        protected override void Reinitialize(AudioSource item) {
            
        }
    }
}
