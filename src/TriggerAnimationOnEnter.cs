/*
 * Fires the named Animator trigger when a Player-tagged collider enters; enabling the object
 * rebinds the animator, resetting its state.
 */
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;

public class TriggerAnimationOnEnter : MonoBehaviour {

	public Animator animator;
	public string triggerName;

	public void OnEnable()
	{
		animator.Rebind();
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if(other.HasTag(Skyless.Assets.Code.Skyless.Game.Helpers.TagName.Player))
		{
			animator.SetTrigger(triggerName);
		}
	}
}
