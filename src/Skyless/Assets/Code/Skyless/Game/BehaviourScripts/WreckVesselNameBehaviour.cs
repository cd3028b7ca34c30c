/*
 * Shows a wreck's vessel name, taken from the name service on the first LateUpdate. It plays a
 * display animation the first time the player's lit headlight touches it. After the configured
 * delay it sets the animator's hide flag. On destroy it hands the name back to the service.
 * Trigger events arrive through CollisionHandler's CollisionEnter override. LateUpdate also keeps
 * the label upright whatever its parent's rotation.
 */
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
	public class WreckVesselNameBehaviour : CollisionHandler
	{
		[Inject]
		private IVesselNameService _vesselNameService;
		[Inject]
		private IConfiguration _configuration;
		[Inject]
		private IGameState _gameState;

		public Animator Animator;
		public BoxCollider2D Collider;
		public TextMeshPro Name;

		private const string DISPLAY_NAME = "DisplayName";

		private string _vesselName;
		private bool _nameAssigned;
		private bool _nameSeen;
		private Vector3 _pos;
		private bool _correctedPosition;
		private bool _setup;
		private Quaternion _startingRotation;

		public void AssignName()
		{
			_vesselName = _vesselNameService.ReturnBackerVesselName(NamedVesselType.Wreck);
			var temp = _vesselName;
			// Only the text shown has "UCE" or "HML" replaced by "The"; _vesselName keeps the
			// prefix that OnDestroy checks.
			if(temp.Contains("UCE"))
			{
				temp = temp.Replace("UCE", "The");
			}
			if(temp.Contains("HML"))
			{
				temp = temp.Replace("HML", "The");
			}
			Name.text = temp;
			Name.ForceMeshUpdate(true);
			Collider.size = Name.bounds.size;
			_nameAssigned = true;
		}

		public override void CollisionEnter(Collider2D coll)
		{
			// _nameSeen makes the display play at most once for each instance.
			if(coll.tag == "Headlight" && !_nameSeen && coll.gameObject.layer == LayerMask.NameToLayer("Player") && !_gameState.PlayerHeadlightOff)
			{
				// Clears the hide flag first so the animator does not return straight to the
				// hidden state.
				Animator.SetBool("HideName", false);
				Animator.Play(DISPLAY_NAME);
				StartCoroutine(WaitToHideName());
				_nameSeen = true;
			}
		}

		private void LateUpdate()
		{
			// correct for any parent's rotation
			if(!_setup && _correctedPosition)
			{
				// On the first LateUpdate the parent's rotation is recorded and zeroed and this
				// object's world position captured; on the next, the rotation is restored and the
				// object pinned to that captured position.
				transform.parent.rotation = _startingRotation;
				transform.position = _pos;
				_setup = true;
			}
			if(!_correctedPosition)
			{
				_startingRotation = transform.parent.rotation;
				transform.parent.localRotation = Quaternion.identity;
				_pos = transform.position;
				_correctedPosition = true;
			}
			// Resetting world rotation every frame keeps the text unrotated.
			transform.rotation = Quaternion.identity;

			if(!_nameAssigned)
			{
				AssignName();
			}
		}

		private IEnumerator WaitToHideName()
		{
			var cur = 0f;
			while(cur < _configuration.HideNameAfter)
			{
				cur += Time.deltaTime;
				yield return null;
			}
			Animator.SetBool("HideName", true);
		}

		private void OnDestroy()
		{
			// The name is given back under a type chosen by its prefix; a name containing neither
			// prefix is not relinquished.
			if(_vesselName.Contains("UCE"))
			{
				_vesselNameService.RelinquishVesselName(NamedVesselType.TacketyScout, _vesselName);
			}
			if(_vesselName.Contains("HML"))
			{
				_vesselNameService.RelinquishVesselName(NamedVesselType.EnduringDreadnought, _vesselName);
			}
		}
	}
}
