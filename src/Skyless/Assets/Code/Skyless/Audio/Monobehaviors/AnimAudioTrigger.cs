using UnityEngine;

/// <summary>
/// Attach to animated game objects in order to call SFX's.
/// Stick RandomClip component onto animator controller object.
/// Call one of four animation SFX events with inbuilt animator editing tools.
/// </summary>

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors {
	/// <summary>
	/// Animation events call AnimSFXEvent1 to AnimSFXEvent4 by name, so renaming these methods
	/// breaks the events set up in clips.
	/// </summary>
	public class AnimAudioTrigger : MonoBehaviour {
		public bool audioDebug;
		public RandomClip AnimSFX1;
		public RandomClip AnimSFX2;
		public RandomClip AnimSFX3;
		public RandomClip AnimSFX4;
	
		public void AnimSFXEvent1() {
			if (audioDebug) Debug.Log("Anim SFX Event 1");
			if (AnimSFX1 != null) AnimSFX1.PlayRandom();
		}
	
		public void AnimSFXEvent2() {
			if (audioDebug) Debug.Log("Anim SFX Event 2");
			if (AnimSFX2 != null) AnimSFX2.PlayRandom();
		}
	
		public void AnimSFXEvent3() {
			if (audioDebug) Debug.Log("Anim SFX Event 3");
			if (AnimSFX3 != null) AnimSFX3.PlayRandom();
		}
	
		public void AnimSFXEvent4() {
			if (audioDebug) Debug.Log("Anim SFX Event 4");
			if (AnimSFX4 != null) AnimSFX4.PlayRandom();
		}
	}
}
