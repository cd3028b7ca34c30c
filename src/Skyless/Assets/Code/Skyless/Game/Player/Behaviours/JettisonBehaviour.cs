/*
 * Checks the player's hold on each physics step. When occupied hold exceeds max hold, it opens the
 * jettison dialog with both levels and pauses the game. Nothing happens while loading, while a
 * full-screen panel or character progression is open, while time is stopped, while the jettison
 * modal is open, or while the cooldown coroutine runs. If the overflow is found while docked,
 * JettisonCooldown holds off reopening for up to _cooldownTime seconds. It ends early once the
 * player is undocked with time running and no modal, reopening the dialog then if the hold is
 * still over.
 */
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

using System.Collections;

using Zenject;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Player.Behaviours
{
    public class JettisonBehaviour : MonoBehaviour
    {
        [Inject]
        private IJettisonController _jettisonController;
        [Inject]
        private ICharacterService _characterService;
        [Inject]
        private IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject]
        private IGameState _gameState;

        private bool _coroutineRunning;

        /// <summary>
        /// Cooldown length in seconds, counted by adding fixedDeltaTime once per frame.
        /// </summary>
        private float _cooldownTime = 20.0f;

        private void Start()
        {
            _coroutineRunning = false;
        }

        private void FixedUpdate()
        {
            if (_gameState.LoadingGame || _gameState.FullScreenPanelOpen || _gameState.InCharacterProgression.Value)
                return;

            // Example: OccupiedHold 12 and MaxHold 10 open the dialog with (10, 12); equal levels
            // do not trigger it.
            if (!_gameState.TimeStopped && 
                _characterService.CurrentCharacter != null && 
                !_gameState.InJettisonModal.Value && 
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()) && 
                !_coroutineRunning)
            {
                _jettisonController.OpenJettison(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold())); 
                _gameState.GamePaused.SetValueAndForceNotify(true);

                // An undocked overflow starts no cooldown, so the dialog can reopen on the first
                // step after the modal closes while the hold is still over.
                if (_gameState.IsDocked.Value)
                {
                    StartCoroutine(JettisonCooldown());
                }
            }
        }

        private IEnumerator JettisonCooldown()
        {
            _coroutineRunning = true;
            float counter = 0.0f;

            while (_cooldownTime > counter)
            {
                counter += Time.fixedDeltaTime;

                if(!_gameState.IsDocked.Value && !_gameState.TimeStopped && _characterService.CurrentCharacter != null 
                    && !_gameState.InJettisonModal.Value)
                {
                    if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()))
                    {
                        _jettisonController.OpenJettison(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold())); _gameState.GamePaused.SetValueAndForceNotify(true);
                    }

                    // The flag is cleared here because StopAllCoroutines ends this routine at its
                    // yield, so the reset after the loop is never reached.
                    _coroutineRunning = false;
                    StopAllCoroutines();
                }

                yield return null;
            }

            _coroutineRunning = false;
        }
    }
}
