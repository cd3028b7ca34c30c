/*
 * Zenject memory pool that supplies the AudioSource that MusicService plays music through.
 */
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Pools {
    public class MusicSourcePool : MonoMemoryPool<AudioSource> {
        
    }
}
