/*
 * Forwards 2D trigger enter and exit events to parentScript's virtual CollisionEnter and
 * CollisionExit overrides; without a parentScript, events are dropped.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
	public class CollisionHandler : MonoBehaviour
    {
		public CollisionHandler parentScript;

		public virtual void CollisionEnter(Collider2D other)
		{

		}

		public virtual void CollisionExit(Collider2D other)
		{

		}

		void OnTriggerEnter2D(Collider2D other)
		{
			if(parentScript == null)
			{
				{
					return;
				}
			}
			parentScript.CollisionEnter(other);


		}

		void OnTriggerExit2D(Collider2D other)
		{
			if(parentScript == null)
			{
				return;
			}
			parentScript.CollisionExit(other);
		}			
		
    }
}
