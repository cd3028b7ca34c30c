/*
 * Base behaviour for an actor moved by a Rigidbody2D. Callers set the steering inputs
 * (`_targetSpeed`, `_angularThruster` and the lateral flags, two of which `SteeringOverride`
 * writes). `PhysicsUpdate` then turns those inputs into impulse, torque and direct velocity
 * changes, capped by a top speed that nearby effectors raise or lower. Trigger callbacks keep the
 * effector list and the headlight state current. `Start` (or `Setup`) must resolve `ActorRb`
 * before `PhysicsUpdate` or `ApplyForce` runs, because both use it. Firing goes through the
 * `Armament` fields using `TargetLayer`.
 */
using System;
using System.Linq;
using Rewired;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.Game.Config;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public abstract class Actor : MonoBehaviour
{
    [Inject]
    protected IGameState _gameState;

    [Inject]
    private IConfiguration _configuration;

    [BoxGroup("External refs")]
    public Rigidbody2D ActorRb;

    protected bool _actorReady;
    protected bool _withinPlayerHeadlight;

    private const string INIT_GAME_SCENE_NAME = "Init Game";

	/// <summary>
	/// Lower bound of the turn-rate scale in `PhysicsUpdate`. For example, with `_targetSpeed` 80
	/// and `MaxSpeed` 100, 1 - 0.8 = 0.2, which is clamped up to 0.5 here.
	/// </summary>
	[TabGroup("Movement")]
	[TooltipAttribute("Max % decrease in AngularThrust when Thrusting forward or backward. No thrust = 100%, full thrust = this value.")]
	[RangeAttribute(0f, 1f)]
	public float AngularSpeedModifier = 0.5f;
	protected float _targetSpeed;
	[TabGroup("Movement")]
	public float ForwardThrust;
	[TabGroup("Movement")]
	public float BackwardThrust;
	[TabGroup("Movement")]
	public float LateralThrust;
	[TabGroup("Movement")]
	public float AngularThrust;
	[TabGroup("Movement")]
	public float Mass;
	[TabGroup("Movement")]
	public float LinearDrag;
	[TabGroup("Movement")]
	public float AngularDrag;
	[TabGroup("Movement")]
	public float MaxSpeed = 100f;
	[TabGroup("Movement")]
	public float LinearDragStopMod = 2f;
	/// <summary>
	/// Static, so one value is shared by every actor. It multiplies `AngularDrag` on physics steps
	/// with no angular input, which makes spinning stop faster.
	/// </summary>
	private static float _angularDragStopMod = 2f;
	protected bool _leftLateralOn;
	protected bool _rightLateralOn;
	protected float _lateralTargetSpeed;
	protected bool _latSpeedClamp;
	[TabGroup("Movement")]
	public bool LateralManuvering;
	/// <summary>
	/// Set by `CalcuateThrustDecay` when `_thrustI` reaches 1 and cleared only after `_thrustI`
	/// drains back to 0.
	/// </summary>
	protected bool _thrustBlocked;
    
	[TabGroup("Movement")]
    [RangeAttribute(0f, 1f)]
	public float SkidSuppression = 1f;
	[TabGroup("Movement")]
	public float ThrustDepletion = 1f;
	[TabGroup("Movement")]
	public float ThrustRegain = .5f;

	[TabGroup("Movement")]
    [ReadOnly]
	public float _angularThruster;

	[TabGroup("Movement")]
    [ReadOnly]
	public float _thrustI;

	[TabGroup("Movement")]
    [ReadOnly]
	public Vector3 Displacement;

	[TabGroup("AI")]
	[Space(10f)]
	public ActorTag[] AITags;
	
	[TabGroup("AI")]
	[InlineEditor]
	public Armament PrimaryWeapon;
	
	[TabGroup("AI")]
	[InlineEditor]
	public Armament SecondaryWeapon;

	[TabGroup("AI")]
	[InlineEditor]
	public AgentAbility[] AgentAbilities;
	[TabGroup("AI")]
	[InlineEditor]
	public AgentAbility OnDeathAura;

	[HideInInspector]
	public string TargetLayer = string.Empty;

	protected bool FiringPrimaryWeapon;
	protected bool FiringSecondaryWeapon;

	[Inject]
	public IEquipmentLibrary EquipmentLibrary;

	[Inject]
	private ICharacterUpdateHandler _characterUpdateHandler;
    protected NodeGraph currentNodeGraph;
	protected float LeftLateralMod = 1f;
	protected float RightLateralMod = 1f;
	protected float ForwardVel;
	/// <summary>
	/// Effectors whose trigger this actor is inside. The trigger callbacks fill it and
	/// `CalculateMaxSpeedMod` reads it.
	/// </summary>
	private System.Collections.Generic.List<Effector2D> _effectors = new System.Collections.Generic.List<Effector2D>();

	[HideInInspector]
	public bool Dying;

	[HideInInspector]
	public Vector3 homePoint;

    protected Transform _trans;

	protected abstract void UpdateAudioAndAnimation();
    
    private void Awake()
    {
        _trans = GetComponent<Transform>();
    }
    
	protected virtual void Start()
	{
		Dying = false;
		if (ActorRb == null)
		{
			ActorRb = GetComponent<Rigidbody2D>();
		}
        
        // A null name here means no scene with that name was found, so the shared game state is
        // switched to play-test mode.
        if (SceneManager.GetSceneByName(INIT_GAME_SCENE_NAME).name == null)
        {
            _gameState.PlayTestMode = true;
        }
        
        _actorReady = true;
        
		// Runs after `ActorRb` is resolved, because it writes mass and drag straight into the
		// body.
		SetupPhysics();
	}

	private void SetupPhysics()
	{
		ActorRb.mass = Mass;
		ActorRb.drag = LinearDrag;
		ActorRb.angularDrag = AngularDrag;
	}
    
    /// <summary>
    /// Unlike `Start`, this does not copy `Mass` or the drag values into the body.
    /// </summary>
    public void Setup()
    {
        _actorReady = true;
        ActorRb = GetComponent<Rigidbody2D>();
    }
    
	protected virtual void Update()
	{
		UpdateAudioAndAnimation();
	}

	/// <summary>
	/// Only colliders on the named layer within `weaponRange` and in front of the actor count. The
	/// result is the angle of the candidate with the largest distance. If nothing is in range,
	/// `currentAngle` comes back. If colliders exist but none are in front, the dictionary is empty
	/// and `FirstOrDefault` yields 0.
	/// </summary>
	public float CheckForValidTargetAndReturnAngle(string targetLayerName, float weaponRange, float currentAngle)
	{
		int targetLayerMask = 1 << LayerMask.NameToLayer(targetLayerName);
		Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, weaponRange, targetLayerMask);
		System.Collections.Generic.Dictionary<float, float> possibleTargets = new System.Collections.Generic.Dictionary<float, float>();
		if (colliders.Length > 0)
		{
			foreach (Collider2D collider in colliders)
			{
				Vector3 direction = (collider.transform.position - transform.position).normalized; 
				// A positive dot with `transform.up` means the target lies in the front
				// half-plane.
				float dot = Vector3.Dot(direction, transform.up);
				if(dot > 0)
				{
					Debug.Log("Target is in front of this game object.");
					float distance = Vector2.Distance(collider.transform.position, transform.position);
					float angleToTarget = CalculateAngleToTarget(collider.transform);
					Debug.Log("Enemy Angle: " + angleToTarget); 
					possibleTargets.Add(distance, angleToTarget);
				}
			}

			var sortedTargets = possibleTargets.OrderByDescending(x => x.Key);

			return sortedTargets.FirstOrDefault().Value;     
		}
		else
		{
			return currentAngle;
		}
	}

	public virtual void OverheatedFiredWeaponSfx() { }
	public virtual void CooldownSfx() { }
	public virtual void NearOverheatingSfx() { }
	public virtual void StopPlayingNearOverheatingSfx() { }

	public float CalculateAngleToTarget(Transform target)
	{
		var relativeLocation = target.position - transform.position;
		// Rotating by 0 degrees leaves `transform.up` unchanged, so this is the unsigned angle (0
		// to 180) between facing and the target.
		var angle = Vector3.Angle (Quaternion.AngleAxis(0, transform.forward) * transform.up, relativeLocation);
		return (angle);
	}

	public float DetermineTargetsLocation(Vector3 direction)
	{
		float result = 0f;
		// The cross product of up and forward is a sideways axis, so the sign of the dot tells
		// which side the direction falls on: 1, -1, or 0 when directly aligned.
		Vector3 cross = Vector3.Cross(transform.up, transform.forward);
		float dot = Vector3.Dot(cross, direction);
		if (dot > 0)
		{
			result = 1f;
		}
		else if (dot < 0)
		{
			result = -1f;
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	/// <summary>
	/// Leaves any previous graph before joining the new one, so the actor is registered with one
	/// graph at a time.
	/// </summary>
	public void NodeGraphRegister(NodeGraph nodeGraph)
	{
		if (currentNodeGraph != null)
		{
			currentNodeGraph.Unregister(this);
		}
		nodeGraph.RegisterActor(this);
		currentNodeGraph = nodeGraph;
	}
    
	/// <summary>
	/// `currentNodeGraph` keeps its reference after this, so `GetNearestNode` still queries the old
	/// graph.
	/// </summary>
	public void NodeGraphUnregister()
	{
		if (currentNodeGraph != null)
		{
			currentNodeGraph.Unregister(this);
		}
	}

	public virtual void Remove()
	{
		Debug.Log("false remove");
	}
	
	public virtual void PlayLevelUpAnimation()
	{
		
	}

	public void PhysicsUpdate(float fixedDeltaTime, bool allowAngular = true)
	{
		// At a target speed magnitude of 0.2 or less, drag is multiplied by `LinearDragStopMod` so
		// the body brakes.
		if (Math.Abs(_targetSpeed) > 0.2f || Math.Abs(_targetSpeed) < -0.2f)
		{
			ActorRb.drag = LinearDrag;
		}
		else
		{
			ActorRb.drag = LinearDrag * LinearDragStopMod;
		}

		float targetSpeed = _targetSpeed;
		float maxSpeedMod = CalculateMaxSpeedMod(ActorRb.velocity.normalized, ActorRb.position);
        // The effector adjustment can lower the cap, but the `Max` call stops it from going below
        // 0.
        float thisMaxSpeed = Mathf.Max(MaxSpeed + maxSpeedMod, 0);

		ForwardVel = Vector2.Dot(ActorRb.velocity, ActorRb.transform.up);
		// Forward impulse is dropped entirely while forward velocity exceeds the cap. For example,
		// with a cap of 100 and `ForwardVel` of 101, `targetSpeed` becomes 0 this step.
		var applyTargetSpeed = ForwardVel > thisMaxSpeed ? 0 : 1;
		targetSpeed *= applyTargetSpeed;

		ActorRb.AddRelativeForce(Vector2.up * targetSpeed, ForceMode2D.Impulse);       

		if (LateralManuvering)
		{
			ActorRb.AddRelativeForce(new Vector2 (1,0) * _lateralTargetSpeed, ForceMode2D.Impulse);
		}

		float movingFwdBack = _targetSpeed > 0? _targetSpeed : -_targetSpeed;
		float thisAngularMod = Mathf.Clamp(1 - movingFwdBack / MaxSpeed, AngularSpeedModifier, 1);
		if (allowAngular)
		{
			if (_angularThruster != 0)
			{
				ActorRb.angularDrag = AngularDrag;
				// Torque is scaled by 10 and by the speed-dependent modifier, so turning weakens
				// as thrust approaches `MaxSpeed`.
				ActorRb.AddTorque(_angularThruster * -(AngularThrust * thisAngularMod * 10));
			}
			else
			{
				ActorRb.angularDrag = AngularDrag * _angularDragStopMod;
			}

			// Lateral boost flags are cleared while heat has blocked thrust or while
			// `LateralManuvering` applies lateral force instead.
			if (_thrustBlocked || LateralManuvering)
			{
				_leftLateralOn = false;
				_rightLateralOn = false;
			}
			else
			{
                
				if (_leftLateralOn)
				{
					// Lateral boost is added directly to velocity, rotated into world space and
					// scaled by the step time and the per-side modifier.
					ActorRb.velocity += (Vector2) (transform.rotation * new Vector3(-LateralThrust * fixedDeltaTime * LeftLateralMod, 0));
				}
				if (_rightLateralOn)
				{
					ActorRb.velocity += (Vector2) (transform.rotation * new Vector3(LateralThrust * fixedDeltaTime * RightLateralMod, 0));
				}
                
			}
		}
		CalcuateThrustDecay();
		// `&&` binds first, so the speed clamp applies when neither lateral flag is on, or
		// whenever `_latSpeedClamp` is set. `SkidSuppression` 1 snaps to the clamped velocity; 0
		// leaves it unchanged.
		if (!_leftLateralOn && !_rightLateralOn || _latSpeedClamp)
		{
			ActorRb.velocity = Vector2.Lerp(ActorRb.velocity, Vector2.ClampMagnitude(ActorRb.velocity, thisMaxSpeed), SkidSuppression);
		}
		Displacement = ActorRb.velocity;
	}

	/// <summary>
	/// Sums how much each effector's push lies along the movement direction. Opposing pushes are
	/// scaled by `ForceToMaxSpeedScaleDecrease`; helping pushes are also multiplied by
	/// `IncreaseSpeedScale`. For example, when moving straight away from a point effector of
	/// magnitude 10, the dot is 1, giving 10 × decrease × increase.
	/// </summary>
	private float CalculateMaxSpeedMod(Vector3 direction, Vector3 position)
	{
		float result = 0;
		foreach(Effector2D effector in _effectors)
		{
			Vector2 distance = Vector2.zero;
			float thisForce = 0;
			if(effector is PointEffector2D)
			{
				PointEffector2D pointEffector = (PointEffector2D)effector;
				// For point effectors the direction runs from the effector to the actor.
				distance = (position - pointEffector.transform.position);
				thisForce = pointEffector.forceMagnitude;
                
				if (pointEffector.forceMode == EffectorForceMode2D.InverseLinear)
				{
					// The inverse modes weaken the force with distance. For example, magnitude 10
					// at distance 2 gives 5 for InverseLinear and 2.5 for InverseSquared.
					thisForce *= 1 / distance.magnitude;
				}
				if (pointEffector.forceMode == EffectorForceMode2D.InverseSquared)
				{
					thisForce *= 1 / distance.sqrMagnitude;
				}
			}
			else if(effector is AreaEffector2D)
			{
				AreaEffector2D areaEffector = (AreaEffector2D)effector;
				if (areaEffector != null)
				{
                  
					float angle = Mathf.Deg2Rad * areaEffector.forceAngle;
					distance = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
					thisForce = areaEffector.forceMagnitude;                
                  
				}                
			}
			if (distance.magnitude > 0)
			{
				float dot = Vector2.Dot(direction.normalized, distance.normalized) * thisForce;
				if (dot < 0)
				{
					dot = dot * _configuration.ForceToMaxSpeedScaleDecrease; 
				}
				else
				{
					dot = dot * _configuration.ForceToMaxSpeedScaleDecrease * _configuration.IncreaseSpeedScale;         
				}

				result += dot;
			}        
		}

		return result;
	}

	private void CalcuateThrustDecay()
	{
        // `&&` binds first: the left flag alone heats thrust, while the right flag heats it only
        // when thrust is not already blocked.
        if (_leftLateralOn || _rightLateralOn && !_thrustBlocked)
		{
			if (_thrustI >= 1)
			{
				_thrustBlocked = true;
				_thrustI = 1;
			}
			else
			{
				// With `ThrustDepletion` 1, about one second of lateral thrust blocks it. With
				// `ThrustRegain` 0.5, it then takes about two seconds to unblock.
				_thrustI += Time.fixedDeltaTime * ThrustDepletion;
			}
		}
		else
		{
			if (_thrustI <= 0)
			{
				_thrustI = 0;
				_thrustBlocked = false;
			}
			else
			{
				_thrustI -= Time.fixedDeltaTime * ThrustRegain;
			}
		}
	}

	public virtual PathNode GetNearestNode()
	{
		// Requires a prior `NodeGraphRegister`; otherwise `currentNodeGraph` is null.
		return currentNodeGraph.GetClosestNode(transform.position);
	}

	public virtual void FireWeapon(bool primary)
	{
		if (Dying)
		{
			return;
		}
		// Each weapon fires only when it is neither already firing nor cooling down. A primary
		// request never falls through to the secondary weapon.
		if (primary && !FiringPrimaryWeapon && !PrimaryWeapon.WeaponCoolingdown)
		{
			FirePrimary();
		}
		else if (!primary && !FiringSecondaryWeapon && !SecondaryWeapon.WeaponCoolingdown)
		{
			FireSecondary();
		}
	}

	protected void FirePrimary()
	{
		PrimaryWeapon.InitiateFiring(TargetLayer, _characterUpdateHandler, this);
	}

	protected void FireSecondary()
	{
		SecondaryWeapon.InitiateFiring(TargetLayer, _characterUpdateHandler, this);
	}

	public virtual void ReceivedDamage(int damage, Vector2 force, Actor firingActor = null)
	{
		ApplyForce(force);
	}

	public virtual void ApplyForce(Vector2 force)
	{
		if (ActorRb == null)
		{
			GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
		}
		else
		{
			ActorRb.AddForce(force, ForceMode2D.Impulse);
		}
	}
	
	public NodeGraph GetCurrentNodeGraph()
	{
		return currentNodeGraph;
	}

	public void OnTriggerEnter2D(Collider2D coll)
	{
		// Headlight contact is ignored while the player's headlight is off. A `WrathBehaviour` on
		// this actor takes precedence over one on the headlight's owner.
		if (coll.tag == "Headlight" && _gameState.PlayerHeadlightOff == false)
		{
			WrathBehaviour wrath = GetComponent<WrathBehaviour>();
			if(wrath != null)
			{
				wrath.EnteredActorsHeadlight(coll.GetComponentInParent<Actor>());
			}
			else
			{
				WrathBehaviour wrathOfOtherEntity = coll.GetComponentInParent<WrathBehaviour>();
				if (wrathOfOtherEntity != null)
				{
					wrathOfOtherEntity.ActorEntersHeadlight(this);
				}
			}
			if (coll.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				_withinPlayerHeadlight = true;
			}
		}
		// Effector triggers are tracked regardless of tag so they feed the max-speed calculation.
		if (coll.usedByEffector)
		{
			_effectors.Add(coll.GetComponent<Effector2D>());
		}
	}

	public void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.usedByEffector)
		{
			_effectors.Remove(coll.GetComponent<Effector2D>());	
		}
		// Leaving a headlight is not gated on the headlight being on, so the flag still clears
		// after it is switched off.
		if (coll.tag == "Headlight")
		{
			if (coll.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				_withinPlayerHeadlight = false;
			}
		}
	}

	public void SteeringOverride(float desiredAngleChange, float targetSpeed)
	{
		// Steering is full-rate left or right. Changes under 1 degree in magnitude count as none,
		// which avoids jitter around the target heading.
		float steeringAmount = desiredAngleChange < 0 ? -1 : 1;

		if (Math.Abs(desiredAngleChange) < 1)
		{
			steeringAmount = 0;
		}

		_angularThruster = steeringAmount;
		_targetSpeed = targetSpeed;
	}
}
