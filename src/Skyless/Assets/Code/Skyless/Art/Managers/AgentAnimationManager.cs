/*
 * Drives a character's Animator from fields that callers set (turn, acceleration, thrust, aggro,
 * damage level). Update writes them to Animator parameters each frame, skipping any the controller
 * lacks, and feeds turn and thrust to the optional parallax. Hit, kill and attack methods fire
 * triggers directly. Killed and DelayedAttack also store a callback, which the animation events
 * OnKilled and OnAttackWarmupComplete invoke later. WeaponsReady follows Aggro every frame and is
 * also set by the OnWeaponsReady event.
 */
#region

using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Art.Animations.Agent_Scripts;
using Sirenix.OdinInspector;
using UnityEngine;

#endregion

namespace Skyless.Assets.Code.Skyless.Art.Managers
{
    public class AgentAnimationManager : MonoBehaviour
    {
		[HideInInspector]
		public InvisibilityBehaviour InvisibilityBehaviour;
        [Required] public Transform PrimaryWeapon;
        [Required] public Transform SecondaryWeapon;
        [Required] public Animator Animator;
        
        public ShipParallax Parallax;

        /// <summary>
        /// Names of Animator parameters written in Update, which skips any the controller does not
        /// define.
        /// </summary>
        private const string TURN = "Turn";

        private const string PARALLAX = "Parallax";
        private const string ACCELERATE = "Accelerate";
        private const string THRUST = "LateralThrust";
        private const string HIT = "Hit";
        private const string AGGRO = "Aggro";
        private const string MOVING = "Moving";
        private const string KILLED = "Killed";
        private const string ATTACKONE = "Attack1";
        private const string ATTACKTWO = "Attack2";

        /// <summary>
        /// Each field holds only the latest callback; a second Killed or DelayedAttack before its
        /// animation event replaces the first.
        /// </summary>
        private Action _deathCallBack;
        private Action _delayedAttack;

        [BoxGroup("Debug properties",showLabel:true)]
        [DisplayAsString] public float Turn;
        
        [BoxGroup("Debug properties",showLabel:true)]
        [DisplayAsString] public float Acceleration;
        
        [BoxGroup("Debug properties",showLabel:true)]
        [DisplayAsString] public float Thrust;

        public bool WeaponsReady { get; private set; }

        [BoxGroup("Debug properties",showLabel:true)]
        [DisplayAsString]public bool Aggro;

        [BoxGroup("Debug properties",showLabel:true)]
        [DisplayAsString]public Vector3 TargetPos;
        
        [BoxGroup("Debug properties", showLabel: true)]
        [DisplayAsString] public int DmgLv;

        [InfoBox("This is used to trigger animations", InfoMessageType.Info)]
        public bool TriggerAttack;

        /// <summary>
        /// Filled on the first Update from Animator.parameters and never refreshed; the Update
        /// helpers read it, so they must not run before that.
        /// </summary>
        private List<string> parameters;

        private void Awake()
        {
            TriggerAttack = false;
        }

        public void SetMovementProperties(float rotation, float acceleration, float thrust, Vector3 targetPosition)
        {
            Turn = rotation;
            Acceleration = acceleration;
            Thrust = thrust;
            TargetPos = targetPosition;
        }

        private void Update()
        {
            if (parameters == null)
            {
                parameters = new List<string>();
                foreach (var param in Animator.parameters)
                {
                    parameters.Add(param.name);
                }
            }

            UpdateFloat(TURN, Turn);
            UpdateFloat(ACCELERATE, Acceleration);
            UpdateFloat(THRUST, Thrust);
            UpdateBool(AGGRO, Aggro);
            UpdateInt("DamageLv", DmgLv);
            
            if (Parallax != null)
            {
                // The parallax offset combines turn and thrust, e.g. Turn 0.5 and Thrust 0.2 give
                // -0.3.
                Parallax.SetOffset(-Turn + Thrust);
            }

            // Negative acceleration also counts as moving.
            UpdateBool(MOVING, Mathf.Abs(Acceleration) > 0);
            // Overwritten every frame, so a true set by OnWeaponsReady lasts only until the next
            // Update unless Aggro is true.
            WeaponsReady = Aggro;
        }

        

        /// <summary>
        /// Unlike the Update helpers, the trigger and wrath setters write without checking that the
        /// parameter exists.
        /// </summary>
        public void TriggerHit()
        {
            Animator.SetTrigger(HIT);
        }

        private void UpdateInt(string parameter, int value)
        {
            if (parameters.Contains(parameter))
            {
                Animator.SetInteger(parameter, value);
            }
        }
		
		private void UpdateFloat(string parameter, float value)
        {
            if (parameters.Contains(parameter))
            {
                Animator.SetFloat(parameter, value);
            }
        }
		
		private void UpdateBool(string parameter, bool value)
        {
            if (parameters.Contains(parameter))
            {
                Animator.SetBool(parameter, value);
            }
        }

        public void Killed(Action deathCallbackAction)
        {
            _deathCallBack = deathCallbackAction;

            Animator.SetTrigger(KILLED);
        }

        /// <summary>
        /// For the animation event
        /// </summary>
        public void OnKilled()
        {
            // Does nothing if Killed was never called.
            if (_deathCallBack != null)
            {
                _deathCallBack.Invoke();
            }
        }

        public void AttackAnimation(bool isPrimary)
        {
            // Plays the attack with no callback; DelayedAttack fires the same triggers and adds a
            // callback run by OnAttackWarmupComplete.
            Animator.SetTrigger(isPrimary ? ATTACKONE : ATTACKTWO);
        }

        public void DelayedAttack(bool isPrimary, Action callbackAction)
        {
            _delayedAttack = callbackAction;
            Animator.SetTrigger(isPrimary ? ATTACKONE : ATTACKTWO);
        }

        public void OnAttackWarmupComplete()
        {
            if (_delayedAttack != null)
            {
                _delayedAttack.Invoke();
            }
        }

		public void BecomeVisible() {
			// No-op when no InvisibilityBehaviour is assigned.
			if (this.InvisibilityBehaviour != null) {
				this.InvisibilityBehaviour.MeleeAttackMakeVisible();
			}
		}

        public void OnWeaponsReady()
        {
            WeaponsReady = true;
        }
        
        public void SetWrath(float wrathPercent)
        {
            Animator.SetFloat("AgentWrath", wrathPercent);
        }
    }
}
