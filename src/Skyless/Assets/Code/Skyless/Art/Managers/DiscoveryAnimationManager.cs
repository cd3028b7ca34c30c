/*
 * Plays harvest and reset animations for a discovery, and hands the discovery back to a caller
 * once the harvest finishes. TriggerHarvest stores one callback and one target and fires the
 * animator's Harvest trigger. HarvestComplete later invokes that callback with the stored target.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine.Audio;

namespace Skyless.Assets.Code.Skyless.Art.Managers
{
    public class DiscoveryAnimationManager : MonoBehaviour
    {
        const string HARVEST = "Harvest";
        const string RESET = "Reset";
        
        [Required]
        public Animator Animator;

        Action<KeyValuePair<DiscoveryBehaviour, int>> harvestCallbackAction;
        KeyValuePair<DiscoveryBehaviour, int> target;

        [Button()]
        public void TestHarvest()
        {
            // Passes no callback, so HarvestComplete does nothing after this test.
            TriggerHarvest(null, new KeyValuePair<DiscoveryBehaviour, int>(null, 1));
        }

        public virtual void TriggerHarvest(Action<KeyValuePair<DiscoveryBehaviour, int>> action, KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            // Only one pending harvest is held: a second call before completion replaces the first
            // callback and target.
            target = discovery;
            harvestCallbackAction = action;
            Animator.SetTrigger(HARVEST);
        }

        public void HarvestComplete()
        {
            if ( harvestCallbackAction != null)
            {
                harvestCallbackAction(target);
            }
        }

        [Button()]
        public void TriggerReset()
        {
            Animator.SetTrigger(RESET);
        }
    }
}
