/*
 * Displays a message and returns its TransientMessage; the date and sound override are optional.
 */
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IOnScreenMessageService
	{
		void Init();
		TransientMessage Display( string message, bool supressDate = false, AudioClip sfxOverride = null );
	}
}
