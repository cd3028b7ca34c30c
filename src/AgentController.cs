using System;
using System.Linq;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Art.Managers;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// A spawned agent: it keeps its hull, flies toward its passion (the object it is angriest with)
/// or back home, and rams what it means to melee. A predator takes against the player who comes
/// within the configured aggro range.
/// </summary>
public class AgentController : Actor, IAgentContext
{
    public int MaxHull = 100;
    public float MeleeRange = 150f;
    public int MeleeDamage = 5;
    public float MeleeKnockBack = 50f;
    public float ArrivalDistance = 50f;

    private AgentBehaviour _agentBehaviour;
    private WrathBehaviour _wrath;
    private AgentAnimationManager _animationManager;

    [Inject]
    private ILocomotiveService _player;

    [Inject]
    private IConfiguration _config;

    public float CurrentHull { get; private set; }

    public bool TryingToMelee { get; private set; }

    private GameObject _agent;

    /// <summary>
    /// The object conditions are tested from; the agent's own until something swaps it.
    /// </summary>
    public GameObject Agent
    {
        get { return _agent != null ? _agent : gameObject; }
        set { _agent = value; }
    }

    /// <summary>
    /// What the agent is after, or null when it holds no grudge.
    /// </summary>
    public GameObject CurrentPassion => GetWrathBehaviour().CurrentPassion();

    protected override void Start()
    {
        CurrentHull = MaxHull;
        _animationManager = GetComponentInChildren<AgentAnimationManager>();
        // An agent is on the Agent layer, which the player's shots look for, and aims at the player.
        gameObject.tag = TagName.Agent.ToString();
        gameObject.layer = LayerMask.NameToLayer(TagName.Agent.ToString());
        TargetLayer = TagName.Player.ToString();
        base.Start();
        // As the player's ship does, it goes when the game returns to the title screen.
        _gameState.ReturningToTitleScreen.Where(x => x).Take(1).Subscribe(x => Remove()).AddTo(this);
    }

    public void StoreAgentBehaviourReference(AgentBehaviour agentBehaviour)
    {
        _agentBehaviour = agentBehaviour;
    }

    public WrathBehaviour GetWrathBehaviour()
    {
        if (_wrath == null)
        {
            _wrath = GetComponent<WrathBehaviour>() ?? gameObject.AddComponent<WrathBehaviour>();
        }
        return _wrath;
    }

    protected override void Update()
    {
        base.Update();
        if (_gameState.TimeStopped)
        {
            SteeringOverride(0, 0);
            return;
        }
        Prey();
        var passion = CurrentPassion;
        var target = passion != null ? passion.transform.position : homePoint;
        var toTarget = (Vector2)(target - transform.position);
        TryingToMelee = passion != null && toTarget.magnitude <= MeleeRange;

        if (toTarget.magnitude <= ArrivalDistance)
        {
            SteeringOverride(0, 0);
            return;
        }
        var angle = Vector2.SignedAngle(transform.up, toTarget);
        SteeringOverride(-angle, ForwardThrust);
    }

    /// <summary>
    /// A predator's wrath against the player within the aggro range reaches the combat threshold.
    /// </summary>
    private void Prey()
    {
        var player = _player.PlayerTransform;
        if (player != null && AITags.Contains(ActorTag.Predator)
            && Vector2.Distance(player.position, transform.position) <= _config.CombatAggroRange)
        {
            GetWrathBehaviour().AddWrath(player.gameObject, _config.CombatTheshold, _config.CombatTheshold);
        }
    }

    private void FixedUpdate()
    {
        if (_actorReady && ActorRb != null && !Dying)
        {
            PhysicsUpdate(Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// Damage lowers the hull; at zero the agent dies and is removed. The attacker earns its wrath.
    /// </summary>
    public override void ReceivedDamage(int damage, Vector2 force, Actor firingActor = null)
    {
        base.ReceivedDamage(damage, force, firingActor);
        CurrentHull = Mathf.Max(0, CurrentHull - damage);
        Debug.Log(name + " hit for " + damage + ", hull " + CurrentHull + "/" + MaxHull);
        if (firingActor != null && firingActor != this)
        {
            GetWrathBehaviour().AddWrath(firingActor.gameObject, damage, float.MaxValue);
        }
        if (CurrentHull <= 0 && !Dying)
        {
            Debug.Log(name + " destroyed");
            Dying = true;
            Remove();
        }
    }

    /// <summary>
    /// Rams the actor behind the collider, pushing it away from this agent.
    /// </summary>
    public void MeleeAttack(Collider2D coll)
    {
        var victim = coll.GetComponentInParent<Actor>();
        if (victim == null || victim == this)
        {
            return;
        }
        var direction = ((Vector2)(victim.transform.position - transform.position)).normalized;
        victim.ReceivedDamage(MeleeDamage, direction * MeleeKnockBack, this);
    }

    public override void Remove()
    {
        if (_agentBehaviour != null)
        {
            _agentBehaviour.Remove();
        }
        else
        {
            NodeGraphUnregister();
            Destroy(gameObject);
        }
    }

    protected override void UpdateAudioAndAnimation()
    {
        if (_animationManager == null)
        {
            return;
        }
        var passion = CurrentPassion;
        _animationManager.Aggro = passion != null;
        _animationManager.SetMovementProperties(_angularThruster, _targetSpeed, _lateralTargetSpeed,
            passion != null ? passion.transform.position : homePoint);
    }
}
