namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    using System.Collections;
    using global::Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
    using global::Skyless.Assets.Code.Skyless.AI;
	using global::Skyless.Assets.Code.Skyless.Game.Data;
	using global::Skyless.Assets.Code.Skyless.Game.Services;
	using global::Skyless.Assets.Code.Skyless.UI.Presenters;
	using global::Skyless.Assets.Code.Skyless.Utilities.Logging;
	using global::Skyless.Assets.Code.Skyless.Utilities.Randomisation;
	using UnityEngine;
    using System;
    using Zenject;

	public class Armament : Equipment
    {
        [Range(1, 50)]
        public int Salvo = 1; // how many times this armament will fire (if not 1 for salvo)

        [Inject]
        private IUnityTime _unityTime;

        [Inject]
        private IGameState _gameState;

        [Inject]
        private IProjectileService _projectileService;

        [Inject]
        private IRandomUtility _randomUtility;

        [Range(0, 100), Header("Percentage to Arc toward potential target")]
        public float Arcing; // how far the bullet will arc toward potential targets
        [Space(10)]
        public ArmamentCategory Category;
        public int Damage; // damage per single projectile fired
        public float Cooldown; // weapon cooldown after the effect of a single shot
        [Range(0f, 1f)]
        public float CooldownRandomModifier; // used to randomise the cooldown length a bit to add some variation
        public int HeatIncrease; // how much this weapon contributes to the player ship's overheat meter per shot
        [Range(1, 50)]
        public int NumberOfProjectiles; // how many projectiles are spawned per shot of this armament
        public float SalvoInterval; // for weapons who's Salvo count is greater than 1, how rapid they will fire after the first shot, before the cooldown kicks in
        public float Knockback; // how hard is the target pushed back on contact
        public float Recoil; // how hard does this weapon push the ship back,  on firing
        public float BlastRange; // how close projectiles have to be to a projectile to explode
        private const int _constMaxRange = 1000;
        public float BlastDamage; // the damage dealth by the blast
        public float BlastKnockback; // the knockback caused by the blast
        [Range(50, 1000), Header("If left at 0, the Range will default to the edge of the screen"), Space(20), Header("On a Melee weapon this refers to distance from target a swipe attack will take place")]
        public int MaximumRange;
        // The randomised sound triggered on firing

        public RandomClip Audio;
        // Object definitions for the bullets to spawn
        public MonoBehaviour Projectile;
        public float Speed;
        public Transform ProjectileSpawnPoint;
        public bool HasWarmupAnimation;
        public bool LockRotation;

        // An array of conditions that have to be met before this armament can be used
        public Test[] AgentConditions;


        [Header("Ramming")]
        public AnimationClip RamPrepClip;
        public AnimationClip RamSuccessClip;
        public AnimationClip RamFailureClip;
        public float RamTime = 2f;
        public float RamAngle = 45f;
        public float RamPrepTime;
        public float RamMaxSpeed;
        public float RamForwardThrust;
        public float RamAngularThrust;

        public int TerrainCollisionDamage;

		private float _weaponRange;

		private ICharacterUpdateHandler _characterUpdateHandler;

		private Actor _firingActor;

        public bool HolsterForSpecial;

        private string _targetLayer = string.Empty;

		/// <summary>
		/// Set while a shot, salvo or cooldown is in progress, and cleared when WeaponCooldown
		/// finishes.
		/// </summary>
		public bool WeaponCoolingdown { get; set; }

		public void InitiateFiring(string targetLayerName, ICharacterUpdateHandler charHandler, Actor firingActor)
		{
			_targetLayer = targetLayerName;
			_characterUpdateHandler = charHandler;
			_firingActor = firingActor;
			FireArmament();
		}

		public void Update()
		{
			if (LockRotation)
			{
                if (_rootActor == null)
                {
                    _rootActor = this.gameObject.GetComponentInParent<Actor>();
                }
                transform.eulerAngles = _rootActor.transform.eulerAngles;
			}
		}

		private ProjectileTarget currentTarget;

		/// <summary>
		/// Allows the weapon(s) on a given armament to be fired independently of other armaments attached to a given unit
		/// </summary>
		public void FireArmament()
		{
			// When heat is refused, nothing fires and WeaponCoolingdown stays as it was.
			if (CheckAndIncreaseHeat())
			{
				WeaponCoolingdown = true;
				if (Salvo == 1)
				{
					SpawnProjectile();
					StartCoroutine(WeaponCooldown());
				}
				else
				{
					StartCoroutine(SalvoFire());
				}
			}
		}

		public void TriggerMeleeWeaponCooldown()
		{
			WeaponCoolingdown = true;
			StartCoroutine(WeaponCooldown());
		}

		public void SuccessfulRamming(Actor playerController)
		{
			WeaponCoolingdown = true;
			if (this != null)
			{
				StartCoroutine(WeaponCooldown());
			}

			playerController.ReceivedDamage(Damage, Vector2.zero, null);
		}

		public void SuccessfulMelee(Actor playerController)
		{
			StartCoroutine(WeaponCooldown());
			playerController.ReceivedDamage(Damage, Vector2.zero, null);
		}

		public void FailedAttack()
		{
			StartCoroutine(WeaponCooldown());
		}

        /// <summary>
        /// Helper method to spawn projectiles related to a given armament and its own configuration
        /// </summary>
        public void SpawnProjectile()
        {
            currentTarget = null;
			if (Audio != null)
			{
                this.Audio.PlayRandom();
			}

			// The impulse pushes the firing ship along its local -y, opposite the firing
			// direction, scaled by Recoil.
			_firingActor.ActorRb.AddRelativeForce(new Vector2(0, -1) * Recoil, ForceMode2D.Impulse);

            // If this armament spawns multiple bullets, do the respective arc angle and offset calcs
            if (NumberOfProjectiles > 1)
            {
				// Each projectile gets a random arc offset within ±20 degrees and a random speed
				// difference within ±50.
				for (var i = 0; i < NumberOfProjectiles; i++)
                {
					SetupProjectile(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-50f, 50f));
                }
            }
			else
			{
				SetupProjectile(0, 0);
			}
        }

		private bool CheckAndIncreaseHeat()
		{
			// Heat is tracked only for shots aimed at the "Agent" layer; every other target layer
			// fires freely.
			if (_targetLayer != "Agent")
			{
				return true;
			}

			// Overheat and recovery state are read before the heat increase so the sounds play
			// only on a change of state.
			var wasOverheated = _characterUpdateHandler.IsPlayerOverheated();
			var wasRecovering = _characterUpdateHandler.IsPlayerRecovering();
			bool success = _characterUpdateHandler.HeatIncrease(HeatIncrease);
			if (success && _firingActor != null && (HeatIncrease > 0) && wasOverheated)
			{
				_firingActor.OverheatedFiredWeaponSfx();
			}

			if (_characterUpdateHandler.IsPlayerRecovering() && !wasRecovering)
			{
				_firingActor.CooldownSfx();
			}

			return success;
		}

        /// <summary>
        /// Used to actually create the projectile and do all the fun exciting stuff with it.
        /// </summary>
		public void SetupProjectile(float pointInArc, float speedDiff)
		{
            if(this.gameObject == null) {
                return;
            }
			var angle = new Vector3(0, 0, transform.eulerAngles.z + this.Projectile.gameObject.transform.eulerAngles.z + pointInArc);

			// Generate the new projectile
			var newProjectile = GameObject.Instantiate(this.Projectile.gameObject, this.ProjectileSpawnPoint.position,
				transform.rotation);
			newProjectile.transform.eulerAngles = angle;

            var projHandle = newProjectile.GetComponent<Projectile>();
            // Knockback is split across projectiles, so with 5 projectiles and Knockback 10 each
            // one carries 2.
            projHandle.InitFire(this.MaximumRange, this.Damage, speedDiff, this.Speed, this.Knockback / this.NumberOfProjectiles,
                this.BlastRange, this.BlastDamage, this.BlastKnockback, this.Arcing, currentTarget, _projectileService, _gameState,
                _unityTime, _firingActor, _targetLayer, SelfDestruct);
		}

		/// <summary>
		/// Firing sequence for armaments that conduct salvo attacks, i.e. fire more than once.
		/// </summary>
		private IEnumerator SalvoFire()
		{
			float salvoCooldown = 0;
			var fired = 0;
			while (fired < this.Salvo)
			{
				if (!_gameState.TimeStopped)
				{
					// The first shot fires at once because the counter starts at 0; after that,
					// one shot every SalvoInterval seconds of unpaused time.
					if (salvoCooldown >= SalvoInterval)
					{
						fired++;
						SpawnProjectile();
						salvoCooldown = 0;
					}

					salvoCooldown += Time.deltaTime;
				}

				yield return null;
			}

			StartCoroutine(WeaponCooldown());
		}

		/// <summary>
		/// Handles the cooldown duration for a weapon
		/// </summary>
		private IEnumerator WeaponCooldown()
		{
			// Determine how long the cooldown will be by applying the "random cooldown modifier"
			var rand = _randomUtility.RandomFloat() - 0.5f;
			// rand now lies in [-1, 1); with Cooldown 2 and modifier 0.25, cooldownAmt ranges over
			// 1.5 to 2.5 seconds.
			rand = rand * 2;
			var cooldownAmt = Cooldown + (rand * CooldownRandomModifier * Cooldown);

			float cooldownTimer = 0;
			// Setting WeaponCoolingdown to false from outside ends the wait early; time does not
			// count while the game is time-stopped.
			while (WeaponCoolingdown)
			{
				if (!_gameState.TimeStopped)
				{
					if (cooldownTimer >= cooldownAmt)
					{
						break;
					}

					cooldownTimer += Time.deltaTime;
				}

				yield return null;
			}

			// Reset the cooldown flag
			WeaponCoolingdown = false;
			StopCoroutine(WeaponCooldown());
		}

		public bool TestConditions(IAgentContext agentContext)
		{
			var testsPassed = true;

			var tempApplicableAgent = agentContext.Agent;

			// Projectile weapons test their conditions from the spawn point, so the context's
			// agent is swapped for the checks and then restored.
			if (Category == ArmamentCategory.Ranged)
			{
				agentContext.Agent = this.ProjectileSpawnPoint.gameObject;
			}

			// Every test is evaluated, even after one has already failed.
			foreach (var test in this.AgentConditions)
			{
				if (!test.IsMet(agentContext))
				{
					testsPassed = false;
				}
			}

			agentContext.Agent = tempApplicableAgent;

			return testsPassed;
		}

		[Header("Ramming"), Space(20)]
		public Animator TurretAnimator;

		private const string TURRETATTACKONE = "TurretAttack1";
		private const string TURRETATTACKTWO = "TurretAttack2";
        private Actor _rootActor;
        public bool SelfDestruct;

		/// <summary>
		/// The callback runs only when the warmup animation event calls
		/// OnTurretAttackWarmupComplete.
		/// </summary>
		public void DelayedTurretAttack(Action callbackAction)
		{
			this._delayedTurretAttack = callbackAction;
			TurretAnimator.SetTrigger(TURRETATTACKONE);
		}

		private Action _delayedTurretAttack;

		public void OnTurretAttackWarmupComplete()
		{
			if (_delayedTurretAttack != null)
			{
				_delayedTurretAttack();
			}
		}
	}
}
