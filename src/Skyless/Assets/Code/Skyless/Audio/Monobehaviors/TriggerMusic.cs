/*
 * When a collider tagged as the player enters this object's 2D trigger, Track is queued on the
 * injected music service. Awake disables the component when no Track is assigned.
 */
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors {
    [RequireComponent(typeof(Collider2D))]
    public class TriggerMusic : MonoBehaviour {
        [Inject] private readonly IMusicService _musicService;
        
        public AudioClip Track;

        void Awake () {
            if (Track == null) {
                enabled = false;
            }
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.HasTag(Game.Helpers.TagName.Player))
            _musicService.QueueMusic(Track);
        }
    }
}
