/*
 * Handles 2D collisions for a ship, whether player or not. When it hits a collider whose physics
 * material is named as a soft, medium or hard surface, it plays the impact animation at the first
 * contact point. For the player only, it also applies hull damage chosen by surface hardness and
 * current momentum. After a hit, RecentlyCollided ignores further collisions until
 * CooldownBetweenDamage seconds of non-stopped game time have passed. Hard player impacts also
 * shake the injected player camera.
 */
using Skyless.Assets.Code.Skyless.Art.Animations.Triggers;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Config;
using Priderel.Core.Provider;
using Zenject;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Player.Behaviours
{
    public class CollisionBehaviour : MonoBehaviour
    {
        public TriggerSoundAndAnimation Animation;

        [Inject]
        private ILocomotiveService _player;

        [Inject]
        private IGameState _gameState;

        [Inject]
        private ICharacterService _characterService;

        [Inject]
        private IWellKnownQualityProvider _wellKnownQualityProvider;

        [Inject]
        private IConfiguration _config;

        [Inject]
        private PlayerCamera _camera;

        private const string SOFT = "Soft Surface";
        private const string MEDIUM = "Medium Surface";
        private const string HARD = "Hard Surface";

        /// <summary>
        /// Set and cleared only by RecentlyCollided; while true, collisions are ignored.
        /// </summary>
        private bool RecentlyDamaged = false;

        private bool IsPlayer
        {
            get
            {
                return this.HasTag(TagName.Player);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Colliders with no shared material cause no effect and start no cooldown.
            if (collision.collider.sharedMaterial != null && !RecentlyDamaged)
            {
                ContactPoint2D collidedObject = collision.contacts.FirstOrDefault();

                // The cooldown starts before the ramming check, so a skipped ram hit still blocks
                // damage for the whole cooldown.
                StartCoroutine(RecentlyCollided());

                if(collidedObject.collider.tag == "Agent")
                {
                    RammingController otherAgent = collidedObject.collider.GetComponent<RammingController>();

                    // A Unity object converts to false when the component is absent, so agents
                    // without a RammingController fall through to damage.
                    if(otherAgent && otherAgent.ramActive)
                    {
                        return;
                    }
                }

                // Material names must match exactly; any other name does nothing beyond the
                // cooldown already started.
                if (collision.collider.sharedMaterial.name == SOFT)
                {
                    SoftCollision(collidedObject.point);
                }

                if (collision.collider.sharedMaterial.name == MEDIUM)
                {
                    MediumCollision(collidedObject.point);
                }

                if (collision.collider.sharedMaterial.name == HARD)
                {
                    HardCollision(collidedObject.point);
                }
            }
        }

        private void PlayAnimation(Vector2 pos, bool hardImpact)
        {
            Animation.PlayAtLocation(pos);

            if (!IsPlayer)
                return;
            
            // Only player impacts shake the camera: strength 15 for 0.35 seconds.
            if(hardImpact)
                _camera.ShakeCamera(15f, 0.35f);
        }

        private void SoftCollision(Vector2 pointOfImpact)
        {
            if (!IsPlayer)
            {
                PlayAnimation(pointOfImpact, false);
                return;
            }

            // On soft surfaces only Fast momentum hurts; Slow and Medium pass through with no
            // damage or animation.
            switch (_player.PlayerMomentum)
            {
                case PlayerMomentum.Fast:
                    SomeDamage();
                    PlayAnimation(pointOfImpact, false);
                    break;

                default:
                    break;
            }
        }

        private void MediumCollision(Vector2 pointOfImpact)
        {
            if (!IsPlayer)
            {
                PlayAnimation(pointOfImpact, false);
                return;
            }
            // Medium surfaces: Medium momentum does some damage, Fast does a lot and shakes the
            // camera, and Slow does nothing.
            switch (_player.PlayerMomentum)
            {
                case PlayerMomentum.Medium:
                    SomeDamage();
                    PlayAnimation(pointOfImpact, false);
                    break;

                case PlayerMomentum.Fast:
                    LotsOfDamage();
                    PlayAnimation(pointOfImpact, true);
                    break;

                default:
                    break;
            }
        }

        private void HardCollision(Vector2 pointOfImpact)
        {   
            if (!IsPlayer)
            {
                PlayAnimation(pointOfImpact, true);
                return;
            }

            // Hard surfaces hurt at every listed momentum: Slow does some damage, Medium and Fast
            // do a lot and shake the camera.
            switch (_player.PlayerMomentum)
            {
                case PlayerMomentum.Slow:
                    SomeDamage();
                    PlayAnimation(pointOfImpact, false);
                    break;

                case PlayerMomentum.Medium:
                    LotsOfDamage();
                    PlayAnimation(pointOfImpact, true);
                    break;

                case PlayerMomentum.Fast:
                    LotsOfDamage();
                    PlayAnimation(pointOfImpact, true);
                    break;

                default:
                    break;
            }
        }

        private void SomeDamage()
        {
            if (_characterService.CurrentCharacter == null) return;

            // Damage is passed negated so acquiring it lowers the hull.
            var damage = _config.BaseDamage * _config.SomeDamageModifier;
            // Example: BaseDamage 10 and SomeDamageModifier 0.5 acquire -5 hull.
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -damage);
        }

        private void LotsOfDamage()
        {
            if (_characterService.CurrentCharacter == null) return;

            var damage = _config.BaseDamage * _config.LotsDamageModifier;
            // Example: BaseDamage 10 and LotsDamageModifier 2 acquire -20 hull.
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -damage);
        }

        private IEnumerator RecentlyCollided()
        {
            RecentlyDamaged = true;
            float currentTime = 0;

            // The timer only advances while time isn't stopped, so a pause extends the cooldown by
            // its full length.
            while (currentTime < _config.CooldownBetweenDamage)
            {
                if(!_gameState.TimeStopped)
                    currentTime += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            RecentlyDamaged = false;
        }
    }
}
