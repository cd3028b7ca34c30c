/*
 * After a warm-up, deals one burst of hull damage and knockback to the agents inside its trigger
 * area and, if the player is inside, hull damage, crew loss and terror. It then plays its
 * activation animation and removes itself five seconds later. The trigger callbacks keep the agent
 * list and the player reference current, and Update fires once WarmupTime has passed since
 * activation.
 */
using System.Collections.Generic;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;

public class AuraAttack : MonoBehaviour
{
    private IWellKnownQualityProvider _wellKnownQualityProvider;
    private ICharacterUpdateHandler _characterUpdateHandler;

    public int HullDamage;
    public int CrewDamage;

    public int TerrorAdded;
    public float KnockBack;
    public float WarmupTime = 5;
    public Animator Animator;
    private bool _warmingUp = true;
    private float _timer = 0;
    private List<AgentController> _agentControllers
        = new List<AgentController>();

    private PlayerController _playerController;
    private Actor _firingActor;

    public void Setup(IWellKnownQualityProvider wellKnownQualityProvider,
        ICharacterUpdateHandler characterUpdateHandler,
        Actor firingActor)
    {
        _firingActor = firingActor;
        _wellKnownQualityProvider = wellKnownQualityProvider;
        _characterUpdateHandler = characterUpdateHandler;
    }

    public void SetupTurret(IWellKnownQualityProvider wellKnownQualityProvider,
        ICharacterUpdateHandler characterUpdateHandler,
        Actor firingActor)
    {
        _firingActor = firingActor;
        _wellKnownQualityProvider = wellKnownQualityProvider;
        _characterUpdateHandler = characterUpdateHandler;
    }

    private void Update()
    {
        if (_warmingUp)
        {
            // Frames add up deltaTime, and clearing _warmingUp below makes the burst happen once
            // per instance; with WarmupTime 5 it lands on the first frame whose total exceeds 5.
            _timer += Time.deltaTime;
            if (_timer > WarmupTime)
            {
                Fire();
                _warmingUp = false;
                Animator.SetTrigger("Activate");
                Destroy(gameObject, 5);
            }
        }
    }

    private void Fire()
    {
        if (HullDamage != 0 || KnockBack != 0)
        {
            foreach (var agent in _agentControllers)
            {
                var direction =
                    (Vector2) (agent.transform.position - transform.position);
                // An agent 3 units to the right with KnockBack 10 gets (10, 0); one at the exact
                // centre gets a zero vector, because normalizing zero gives zero.
                direction = direction.normalized * KnockBack;

                // The firing actor is left out here, while the player branch below has no such
                // check.
                if (agent != _firingActor)
                    agent.ReceivedDamage(HullDamage, direction,
                        _firingActor);
            }

            if (_playerController != null)
            {
                var direction =
                    (Vector2) (_playerController.transform.position -
                               transform.position);
                direction = direction.normalized * KnockBack;
                _playerController.ReceivedDamage(HullDamage, direction,
                    _firingActor);
            }
        }

        // Crew and terror need the player inside; crew is applied as a negative quality change, so
        // CrewDamage 2 removes 2.
        if (_playerController != null)
        {
            if (CrewDamage != 0)
                _playerController._characterService.CurrentCharacter
                    .AcquireQuality(_wellKnownQualityProvider.Crew(),
                        -CrewDamage);

            if (TerrorAdded != 0)
                _characterUpdateHandler.TerrorIncrease(TerrorAdded);
        }
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        // Trigger colliders are ignored, so only solid bodies count as inside.
        if (coll.isTrigger)
            return;

        if (coll.HasTag(TagName.Agent))
        {
            // Each entering collider adds one entry, duplicates included, and each exit below
            // removes one.
            _agentControllers.Add(coll.GetComponent<AgentController>());
        }

        if (coll.HasTag(TagName.Player))
        {
            _playerController = coll.GetComponentInParent<PlayerController>();
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.isTrigger)
            return;

        if (coll.HasTag(TagName.Agent))
        {
            _agentControllers.Remove(coll.GetComponent<AgentController>());
        }
        
        if (coll.HasTag(TagName.Player))
        {
            // Once cleared, the player gets none of the player effects unless it re-enters before
            // the burst.
            _playerController = null;
        }
    }
}
