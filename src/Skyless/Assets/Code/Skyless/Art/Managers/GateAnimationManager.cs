/*
 * Gate variant of the discovery animation manager that skips the harvest animation and drives a
 * warp sequence instead. PlayWarp stores an action and fires the Warp trigger, OnWarpLoad runs the
 * stored action, and VanishPlayer hides the player's prefab container.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Art.Managers
{
    public class GateAnimationManager : DiscoveryAnimationManager
    {
        [Inject]
        private ILocomotiveService locomotiveService;

        private System.Action WarpAction;

        public float ExitAnimationTime = 0.7f;

        public override void TriggerHarvest(Action<KeyValuePair<DiscoveryBehaviour, int>> action, KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            // Calls the callback at once, with no animation; action must not be null.
            action( discovery );
        }

        public void PlayWarp( System.Action action )
        {
            WarpAction = action;
            Animator.SetTrigger( "Warp" );
        }

        public void VanishPlayer()
        {
            locomotiveService.PlayerActor.PrefabContainer.gameObject.SetActive(false);
        }

        public void OnWarpLoad()
        {
            if ( WarpAction != null )
                WarpAction();
        }

        public void ExitAnimation()
        {
            // Starts the Gate_entry state part way through, at normalized time ExitAnimationTime
            // (0.7 means 70% in), on the first layer that holds that state.
            Animator.Play("Gate_entry", -1, ExitAnimationTime);
        }
    }
}
