/*
 * Plays a randomly chosen clip from Clips again and again at random intervals while the component
 * is enabled. OnEnable prepares the AudioSource and starts the PlayRandom coroutine, with
 * IsPlaying as a guard so only one copy runs. Disabling or destroying the object calls Stop, which
 * ends both the coroutine and the sound.
 */
using System.Collections;
using System.Linq;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors {
  [RequireComponent(typeof(AudioSource))]
  public class RandomRetriggeredClip : MonoBehaviour {
  	public AudioClip[] Clips;
	private AudioSource _audioSource;
	
	public bool IsPlaying;
	
	[MinMaxSlider(0f, 2f, false)]
	public Vector2 PitchRange = new Vector2(1f, 1f);
	[MinMaxSlider(0f, 180f, false)]
	public Vector2 TimeRange = new Vector2(1f, 1f);
	public bool oneShot = true;
	public bool playImmediately = true;
	
	void OnEnable() {
		_audioSource = GetComponent<AudioSource>();
		_audioSource.playOnAwake = false;
		_audioSource.loop = false;
		AudioHelper.ConnectMixerIfNotConnected(_audioSource);
		
		if (!IsPlaying)  {
			IsPlaying = true;
			StartCoroutine(PlayRandom());
		}
	}
	
	void OnDisable() {
		Stop();
	}
	
	void OnDestroy() {
		Stop();
	}
	
	void Stop() {
		if (IsPlaying) {
			IsPlaying = false;
			StopAllCoroutines();
			_audioSource.Stop();
		}
	}
	
	float GetNextTime() {
		// Picks a uniform value between TimeRange.x and TimeRange.y. For (2, 6) and a random value
		// of 0.25, the next sound comes after 3 seconds.
		return TimeRange[0] + (Random.value * (TimeRange[1] - TimeRange[0]));
	}
	
	IEnumerator PlayRandom () {
		var t = 0f;
		if (!playImmediately) {
			t = GetNextTime();
		}
		
		while (IsPlaying) {
			t -= Time.fixedDeltaTime;
			if (t <= 0) {
				t = GetNextTime();
				PlaySound();
			}
			yield return null;
		}
	}

	void PlaySound () {
		// One-shots may overlap earlier sounds, while assigning the clip and calling Play cuts off
		// the previous one.
		if (oneShot) {
			var r = Random.Range(0, Clips.Count());
			_audioSource.PlayOneShot(Clips[r]);
		} else {
			var r = Random.Range(0, Clips.Count());
			_audioSource.clip = Clips[r];
			_audioSource.Play();
		}
	}

}
}
