/*
 * Passes contacts with objects tagged Player or Agent to the assigned controller's melee attack,
 * but only while that controller is trying to melee; with no controller assigned, nothing happens.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public class MeleeAttackHandler : MonoBehaviour
    {
        public AgentController AgentController;

        private void OnTriggerEnter2D(Collider2D coll)
        {
            if (AgentController != null && AgentController.TryingToMelee)
            {
                if (coll.tag == "Player" || coll.tag == "Agent")
                {
                    AgentController.MeleeAttack(coll);
                }
            }
        }
    }
}
