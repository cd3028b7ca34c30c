/*
 * Shows a text label near the player that fades in, stays for a while, fades out and then calls
 * OnEnd. Init records the current scene, sizes the collider to the text and tries spots above,
 * right and left of the player; the fade-in starts only if one of them is free. When fade-in ends,
 * a UniRx timer starts the fade-out. Update watches the character's scene and fades out early if
 * it changes. OnDisable resets all state so the object can be reused.
 */
using System;
using UnityEngine;
using System.Collections;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Services;
using Priderel.Core;
using Priderel.Core.Result;
using TMPro;
using UniRx;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
	public class TransientMessage : MonoBehaviour
	{
		[Inject]
		private ICharacterService _characterService;

		public TextMeshPro Text;
		public BoxCollider2D Collider;

		private readonly Color _baseColor = new Color(0.87f, 0.87f, 0.87f);
		private Transform _trans;
		private const float FadeTime = 2f;
		private const double MessageDuration = 30;
		/// <summary>
		/// Same RGB as _baseColor with zero alpha, so lerping between the two changes only opacity.
		/// </summary>
		private readonly Color _clear = new Color(0.87f, 0.87f, 0.87f, 0);
		public Action OnEnd;
		public Action OnReturnToTitle;
		private string _sceneName;
		private bool _fadingOut;
		private IDisposable _disposable;

		void Awake()
		{
			_sceneName = string.Empty;
			_fadingOut = false;
			_trans = GetComponent<Transform>();
		}

		void Start()
		{
			Text.faceColor = _clear;
		}

		private void Update()
		{
			// Check to see if we're in a different scene than when the transient message was started
			if (_characterService.CurrentCharacter == null)
				return;
			
			var scene = _characterService.CurrentCharacter.CurrentSkylessScene;
			// An empty _sceneName means Init has not run since the last disable, so nothing is
			// watched.
			if (string.IsNullOrEmpty(_sceneName) || _fadingOut || scene == null || _sceneName == scene) return;

			// Disposing the timer keeps it from calling BeginFadeout a second time after this
			// early fade-out.
			if (_disposable != null)
				_disposable.Dispose();

			_fadingOut = true;
			// Stops a running FadeIn so it and FadeOut do not both write faceColor.
			StopAllCoroutines();
			BeginFadeout();
		}

		/// <summary>
		/// Attempts to place gameobject above, right, or left of the player. Fails if transient message is too large.
		/// </summary>
		public bool Init(Transform player, string text)
		{
			// A null scene becomes "_firstScene", so _sceneName is non-empty and Update treats the
			// message as active.
			_sceneName = _characterService.CurrentCharacter.CurrentSkylessScene ?? "_firstScene";
			Text.faceColor = _clear;
			Text.text = text;
			// Rebuilds the mesh so Text.bounds matches the new text before the collider and
			// IsEmpty use it.
			Text.ForceMeshUpdate();
			Collider.size = Text.bounds.size;
			var positionResult = SuggestLocation(player);
			if (positionResult.IsSuccess)
			{
				_trans.position = positionResult.Content;
				StartCoroutine(FadeIn());
				return true;
			}
			return false;
		}

		private Result<Vector3> SuggestLocation(Transform player)
		{
			var distance = 300f;
			// Tried in this order, and the first free spot wins: a player at (0,0) facing up is
			// tested at (0,300), then (300,0), then (-300,0).
			var directions = new[] { player.up * distance, player.right * distance, -player.right * distance };
			foreach (var direction in directions)
			{
				var suggestedPos = player.position + direction;
				if (IsEmpty(suggestedPos))
				{
					return Result<Vector3>.Success(suggestedPos);
				}
			}
			return Result<Vector3>.Failure("Couldn't find an empty space");
		}

		private IEnumerator FadeIn()
		{
			float cur = 0f;
			while (cur < FadeTime)
			{
				cur += Time.deltaTime;
				// After 1 of the 2 seconds the colour is halfway to opaque; Color.Lerp clamps the
				// last frame's ratio above 1.
				Text.faceColor = Color.Lerp(_clear, _baseColor, cur / FadeTime);
				yield return null;
			}

			//MESSAGE DURATION
			_disposable = Observable.Timer(TimeSpan.FromSeconds(MessageDuration)).Subscribe(x => { BeginFadeout(); });
		}

		private void BeginFadeout()
		{
			// An inactive object cannot run coroutines, so this path ends without fading and
			// without calling OnEnd.
			if (!gameObject.activeSelf)
			{
				StopAllCoroutines();
				return;
			}

			StartCoroutine(FadeOut());
		}

		private IEnumerator FadeOut()
		{
			float cur = 0f;
			while (cur < FadeTime)
			{
				cur += Time.deltaTime;
				Text.faceColor = Color.Lerp(_baseColor, _clear, cur / FadeTime);
				yield return null;
			}

			if (OnEnd != null)
			{
				OnEnd();
			}
		}

		private void OnDisable()
		{
			_sceneName = string.Empty;
			_fadingOut = false;
			StopAllCoroutines();
			if (_disposable != null)
				_disposable.Dispose();
			_disposable = null;
		}

		private bool IsEmpty(Vector3 pos)
		{
			var size = Text.bounds.size;
			// The box is axis-aligned and the size of the text; any collider overlapping it marks
			// the spot as taken.
			Collider2D coll = Physics2D.OverlapBox(pos, size, 0f);
			return coll == null;
		}
	}
}
