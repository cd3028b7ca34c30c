/*
 * Shows short-lived on-screen log messages. Display takes a message object from the pool and
 * initialises it at the player's transform with the text. Unless suppressDate is set, the text is
 * prefixed with the in-game date taken from the character's Date quality. A sound plays only when
 * initialisation reports success. Init must be called to register DespawnAll on the game state's
 * return-to-title trigger, so pooled messages are cleared when play ends.
 */
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.MemoryPools;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class OnScreenMessageService : IOnScreenMessageService
    {
        private readonly ILocomotiveService _locomotiveService;
        private readonly ICharacterService _characterService;
        private readonly TransientMessagePool _messagePool;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly ISFXService _sfxService;

        public OnScreenMessageService(ILocomotiveService locomotiveService, ICharacterService characterService, TransientMessagePool messagePool, IWellKnownQualityProvider wellKnownQualityProvider, IGameState gameState, ISFXService sfxService)
        {
            _locomotiveService = locomotiveService;
            _characterService = characterService;
            _messagePool = messagePool;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _sfxService = sfxService;
        }

        public void Init()
        {
            _gameState.ReturningToTitleScreen.BindSingleTrigger(DespawnAll);
        }

        private void DespawnAll()
        {
            _messagePool.DespawnAll();
        }
        
        static Vector2 MESSAGE_OFFSET = new Vector2(200f, 200f);

        public TransientMessage Display(string message, bool supressDate = false, AudioClip sfxOverride = null)
        {
            TransientMessage transientMessage = _messagePool.Spawn();

            // PlayerTransform can be null before a locomotive exists, and it is passed on as it
            // is. The bool that Init returns decides whether a sound plays.
            bool success = transientMessage.Init(_locomotiveService.PlayerTransform, supressDate ? message : MessageHelper.WithDate(message, _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date())));

            if (success)
            {
                // With no override, the standard log-message clip from the SFX list is used.
                if(sfxOverride == null)
                    sfxOverride = _sfxService.SFXList.LogMessage;
                
                _sfxService.Play(sfxOverride, false);
            }
            
            // The message object is returned even when Init fails, so callers get it either way.
            return transientMessage;
        }
    }
}
