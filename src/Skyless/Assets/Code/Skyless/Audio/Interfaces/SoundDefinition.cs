using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    /// <summary>
    /// A sound effect: clips to pick from at random, its volume in decibels and the range its
    /// pitch is drawn from.
    /// </summary>
    [Serializable]
    public class SoundDefinition
    {
        public AudioClip[] Clips = new AudioClip[0];
        public float VolumeDb;
        public Vector2 PitchRange = new Vector2(1, 1);
    }
}
