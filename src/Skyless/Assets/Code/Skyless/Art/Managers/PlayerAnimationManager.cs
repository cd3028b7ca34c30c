/*
 * Feeds ship movement values to the player's animator and ship parallax, and runs the heat damage
 * and warp animations. Callers set Turn, Acceleration, Thrust and Armed through the fields or
 * SetProperties, and Update copies them into animator parameters each frame. Warp uses a stored
 * action that OnWarpLoad runs, and OnWeaponsReady sets WeaponsReady.
 */
using Skyless.Assets.Code.Skyless.Art.Animations.Agent_Scripts;
using UnityEngine;

#pragma warning disable 649
namespace Skyless.Assets.Code.Skyless.Art.Managers
{
    public class PlayerAnimationManager : MonoBehaviour
    {
        public Transform PrimaryWeapon;
        public Transform SecondaryWeapon;

        public float Turn;
        public float Acceleration;
        public float Thrust;

        public bool Armed = false;

        /// <summary>
        /// Set only by OnWeaponsReady and never cleared here.
        /// </summary>
        public bool WeaponsReady
        { get; private set; }

        public Animator Animator;
        public ShipParallax Parallax;
        private System.Action WarpAction;

        private const string TURN = "Turn";
        private const string PARALLAX = "Parallax";
        private const string ACCELERATE = "Accelerate";
        private const string THRUST = "Thrust";
        private const string ARMED = "Armed";
        private const string HEAT_ON = "HeatDamageOn";
        private const string HEAT_OFF = "HeatDamageOff";

        private bool _showingHeatDamage;
        public void SetProperties(float rotation, float acelleration, float thrust)
        {
            Turn = rotation;
            Acceleration = acelleration;
            Thrust = thrust;
        }

        /// <summary>
        /// Fixed pose used while docking: no turn or thrust, full acceleration.
        /// </summary>
        public void SetDockingAnim()
        {
            Turn = 0.0f;
            Acceleration = 1.0f;
            Thrust = 0.0f;
        }

        private void Update()
        {
            Animator.SetFloat(TURN, Turn);
            Animator.SetFloat(ACCELERATE, Acceleration);
            Animator.SetFloat(THRUST, Thrust);
            Animator.SetBool(ARMED, Armed);

            // Animator parameters are already set before this check, so a missing Parallax loses
            // only the parallax offset, and the warning repeats every frame.
            if (Parallax == null)
            {
                Debug.Log("WARNING: Ship Parallax not working!");
                return;
            }

            // Example: Turn 0.5 and Thrust 1 give an offset of 0.5.
            Parallax.SetOffset(-Turn + Thrust);
        }

        public void SetHeatDamageAnim(bool takingHeatDamage)
        {
            // The triggers fire only when the state changes, so calling this every frame with the
            // same value does not restart the animation.
            if ( !_showingHeatDamage && takingHeatDamage )
            {

                _showingHeatDamage = true;
                Animator.SetTrigger( HEAT_ON );
            } else if ( _showingHeatDamage && !takingHeatDamage )
            {
                _showingHeatDamage = false;
                Animator.SetTrigger( HEAT_OFF );
            }
        }

        public void OnWeaponsReady()
        {
            WeaponsReady = true;
        }

        public void PlayWarp(System.Action action)
        {
            WarpAction = action;
            Animator.SetTrigger("Warp");
        }

        public void OnWarpLoad()
        {
            if (WarpAction != null)
                WarpAction();
        }

        public void PlayWarpOff()
        {
            Animator.SetTrigger("WarpOff");
        }
    }
}
