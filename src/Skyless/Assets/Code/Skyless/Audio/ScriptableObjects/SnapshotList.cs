/*
 * ScriptableObject asset holding two audio mixer snapshots, Default and DipEnvironment.
 */
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.ScriptableObjects {
    public class SnapshotList : ScriptableObject
    {
        public AudioMixerSnapshot Default;
        public AudioMixerSnapshot DipEnvironment;
    }
}
