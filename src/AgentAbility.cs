/*
 * Base component for an agent ability gated by a cooldown timer and a set of condition tests.
 * Subclasses implement the two firing methods, Update counts the timer down, and TestConditions
 * reports whether the ability may be used.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.AI;
using UnityEngine;
using Zenject;

public abstract class AgentAbility : MonoBehaviour
{
	[Inject]
	private IUnityTime _unityTime;

	public Test[] AgentConditions;
	public RandomClip Audio;
	protected float _cooldown;
	protected float _timer;
	public abstract void Fire(Actor firingActor);

	public abstract void FireFromTurret(Actor firingAgent, Transform turretTransform);

	public void Update()
	{
		if (_timer > 0)
		{
			_timer -= _unityTime.DeltaTime();
			_timer = Mathf.Max(_timer, 0);
		}
	}

	public bool TestConditions(IAgentContext agentContext)
	{
		if (_timer > 0)
		{
			return false;
		}

		var testsPassed = true;
		// Every test is evaluated even after one fails. The result is true only when the timer is
		// not positive and all tests pass, so an empty AgentConditions array passes.
		foreach (var test in this.AgentConditions)
		{
			if (!test.IsMet(agentContext))
			{
				testsPassed = false;
			}
		}

		return testsPassed;
	}
}
