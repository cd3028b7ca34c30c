/*
 * Keeps an agent hidden until something reveals it, then counts a visibility timer down until it
 * hides again. Each frame Update reveals the agent while any headlight trigger overlaps it, or
 * when its hull has dropped since the last frame, and then ticks the timer down. Collisions with
 * agents or the player, and melee attacks, reveal it too. Every reveal goes through MakeVisable,
 * which keeps the longer of the running timer and the new one, and the animator's invisibility
 * flag always mirrors the invisable field.
 */
using System;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

using Zenject;
public class InvisibilityBehaviour : MonoBehaviour
{
    private AgentController _agentController;

    [ReadOnly]
    public float visTimer;
    [ReadOnly]
    public bool invisable = true;
    public float HeadlightVisTime = 1f;
    public float DamageVisTime = 5f;
    public float AttackVisTime = 5f;
    public float HitVisTime = 0.5f;
    public Animator animator = new Animator();
    private string _invisableParam = "Is Invisible";

    private float _lastHull;

    public RandomClip VisibleClip;
    public RandomClip InvisibleClip;

    [Inject]
    private IUnityTime unityTime;

    /// <summary>
    /// Number of headlight triggers currently overlapping the agent. It is raised and lowered by
    /// the trigger callbacks, so overlapping lights each count and the agent stays revealed until
    /// the last one leaves.
    /// </summary>
    private int headlights = 0;

	void Start ()
	{
	    _agentController = GetComponent<AgentController>();
        // Registers this behaviour with the animation manager on the animator's object, so that
        // manager can reach it.
        animator.GetComponent<Skyless.Assets.Code.Skyless.Art.Managers.AgentAnimationManager>().InvisibilityBehaviour = this;
        animator.SetBool(_invisableParam, true);
        _lastHull = _agentController.CurrentHull;
    }
	
	void Update ()
	{
        if (headlights > 0)
        {
            MakeVisable(HeadlightVisTime);
        }
	    // Damage is found by comparing against the hull stored last frame, so each drop reveals
	    // the agent once, and healing never reveals it.
	    if (_agentController.CurrentHull < _lastHull)
	    {
	        MakeVisable(DamageVisTime);
	    }
	    _lastHull = _agentController.CurrentHull;

        if (!invisable)
	    {
	        visTimer -= unityTime.DeltaTime();
	        // Example: after a 5 s damage reveal with no further reveals, the agent hides about 5
	        // s later and plays the invisible clip once.
	        if (visTimer <= 0)
	        {
	            if ( InvisibleClip != null )
	            {
	                InvisibleClip.PlayRandom();
	            }

	            visTimer = 0;
	            animator.SetBool(_invisableParam, true);
                invisable = true;
	        }
	    }
	}

    public bool Invisable()
    {
        return invisable;
    }

    public void MeleeAttackMakeVisible()
    {
        MakeVisable(AttackVisTime);
    }

    private void MakeVisable(float timer)
    {
        // The visible clip plays only on the hidden-to-visible change, not on every refresh of the
        // timer.
        if ( invisable && VisibleClip != null )
        {
            VisibleClip.PlayRandom();
        }

        // Max keeps a longer reveal from being cut short: a 0.5 s hit arriving while 3 s remain
        // leaves the timer at 3 s.
        visTimer = Mathf.Max(visTimer, timer);
        animator.SetBool(_invisableParam, false);
        invisable = false;
    }

    void OnCollisionEnter2D(Collision2D collision2D)
    {
        var coll = collision2D.collider;
        if (!coll.tag.IsNullOrWhitespace())
        {
            if (coll.HasTag(TagName.Agent) || coll.HasTag(TagName.Player))
            {
                MakeVisable(HitVisTime);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Contains matches any tag holding that substring, and the exit check below matches the
        // same way, which keeps the count balanced.
        if (!coll.tag.IsNullOrWhitespace() && coll.tag.Contains("Headlight"))
        {
            headlights++;
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (!coll.tag.IsNullOrWhitespace() && coll.tag.Contains("Headlight"))
        {
            headlights--;
        }
    }
}
