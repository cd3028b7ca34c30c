/*
 * Spawns an aura attack from an inactive prototype, either at the firing actor or at a turret, and
 * hands the clone the injected quality provider, update handler and firing actor. Each clone is
 * placed or parented first, set up next and activated last, so its own warm-up starts only once it
 * has everything it uses.
 */
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

public class AuraAbility : AgentAbility
{
    [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
    [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;

    public AuraAttack AuraAttackPrototype;
    public float Cooldown;
    public bool FollowsAgent;

    public void Start()
    {
        // The cooldown also covers the aura's warm-up, so WarmupTime 5 with Cooldown 3 gives 8.
        _cooldown = AuraAttackPrototype.WarmupTime + Cooldown;
        // Instantiating an inactive object yields an inactive clone, so each copy stays idle until
        // Setup or SetupTurret has run.
        AuraAttackPrototype.gameObject.SetActive(false);
    }


    public override void Fire(Actor firingAgent)
    {
        _timer = _cooldown;
        var go = Instantiate(AuraAttackPrototype.gameObject);
        if (!FollowsAgent)
            go.transform.SetPositionAndRotation(firingAgent.transform.position,
                firingAgent.transform.rotation);
        else
        {
            // With zero local offsets under the actor, the aura moves and turns with it; otherwise
            // it stays where it was fired.
            go.transform.SetParent(firingAgent.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
        }

        go.GetComponent<AuraAttack>()
            .Setup(_wellKnownQualityProvider, _characterUpdateHandler,
                firingAgent);
        go.SetActive(true);
    }

    public override void FireFromTurret(Actor firingAgent,
        Transform turretTransform)
    {
        _timer = _cooldown;
        var go = Instantiate(AuraAttackPrototype.gameObject);
        if (!FollowsAgent)
            go.transform.SetPositionAndRotation(turretTransform.position,
                turretTransform.rotation);
        else
        {
            go.transform.SetParent(turretTransform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
        }

        go.GetComponent<AuraAttack>()
            .SetupTurret(_wellKnownQualityProvider, _characterUpdateHandler,
                firingAgent);
        go.SetActive(true);
    }
}
