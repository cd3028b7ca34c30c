/*
 * One bazaar card, built from either a prospect or a bargain. Initialize copies the id, name and
 * description from whichever source isProspect selects, builds requirement presenters through the
 * injected factory, and sets the locked state. When no onClick is passed, a click runs
 * ProspectAccepted instead. That checks the parent bazaar's AcceptingProspect flag, plays the
 * "ChallengeSuccess" trigger, waits about one second of unscaled time, and then calls the callback
 * with the parent presenter and the prospect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using UniRx;
using Zenject;
using Component = UnityEngine.Component;
using UniRx.Triggers;
using Priderel.Core;
using Skyless.Assets.Code.Unity.Extensions.RX;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
	public class BazaarItemPresenter : Presenter, IBazaarItemPresenter
	{
		#region Unity Hooks

		[Inject]
		private IPresenterFactory<IRequirementPresenter> _requirementFactory;
		#endregion

		#region Public Properties

		[ReadOnly]
		public int BazaarItemId;
		private bool _disabled = false;
		public Button Button;
		public Transform RequirementContainer;
		public HyperText Name;
		public HyperText Description;
		public Animator Animator;
		public AudioClip ClickSFX;
		public List<IRequirementPresenter> RequirementPresenters;
		public SelectedObjGlowBehaviour GlowScript;
		private ProspectPresentation _prospectPres;
		private IBazaarPresenter _bazaarPres;
		#endregion

		#region Public methods
		/// <summary>
		/// The setter keeps Button.interactable as the inverse of Disabled.
		/// </summary>
		public bool Disabled
		{
			get { return _disabled; }
			set
			{
				Button.interactable = !value;
				_disabled = value;
			}
		}
		Button IBazaarItemPresenter.Button { get { return Button; } set { Button = value; } }
		#endregion

		public void Initialize(ProspectPresentation prospect, BargainPresentation bargain, IBazaarPresenter bazaarPres,
			bool isProspect, bool isProspectEnd, Action onClick, Action<IBazaarPresenter, ProspectPresentation>
			onProspectClick = null)
		{
			// Both are stored only when non-null, so a later call that passes null keeps the
			// earlier values.
			if (prospect != null)
			{
				_prospectPres = prospect;
			}

			if (bazaarPres != null)
			{
				_bazaarPres = bazaarPres;
			}
			// Whichever source isProspect selects must be non-null here, or the property reads
			// throw.
			BazaarItemId = isProspect ? prospect.Id : bargain.Id;
			Name.text =
				isProspect
					? prospect.Name
					: bargain.Name;
			Description.text = isProspect ? prospect.Description : bargain.Teaser;
			// The prospect path needs _bazaarPres to be set, because ProspectAccepted reads its
			// AcceptingProspect flag.
			if (onClick == null)
			{
				Button.SetOnClick(()
					=> ProspectAccepted(onProspectClick));
			}
			else
			{
				Button.SetOnClick(onClick);
			}
			RequirementPresenters = new List<IRequirementPresenter>();

			if (isProspect)
			{
				// A prospect end shows no requirements, and the check further down keeps it
				// enabled whatever its lock state.
				if (!isProspectEnd)
				{
					foreach (var quality in prospect.QualityRequirements)
					{
						var req =
							_requirementFactory.Create(
								RequirementContainer,
								string.Empty);
						req.Initialize(quality);
						RequirementPresenters.Add(req);
					}
				}
			}
			else
			{
				foreach (var quality in bargain.QualityRequirements)
				{
					var req =
						_requirementFactory.Create(
							RequirementContainer,
							string.Empty);
					req.Initialize(quality);
					RequirementPresenters.Add(req);
				}
			}
			if (isProspectEnd)
			{
				Disabled = false;
			}
			else
			{
				Disabled =
					isProspect
						? prospect.IsLocked
						: bargain.IsLocked;
			}
			// This listener is separate from the SetOnClick action, so every click also plays
			// ClickSFX.
			Button.onClick.AddListener(() =>
			{
				GameBehaviour.PlaySelectSfx(ClickSFX, false);
			});
			GlowScript.Init(false);
		}

		//This is on the item rather than the bazaarpresenter because if we added it to the bazaarpresenter each item
		//would be adding a listener to it so there wouldn't be anyway to differentiate.
		//There are ways round it but this is a little simpler.
		public void ProspectAccepted(Action<IBazaarPresenter, ProspectPresentation> callback)
		{
			//avoid spam-clicking the challenge button
			if (!_bazaarPres.AcceptingProspect)
			{
				_bazaarPres.AcceptingProspect = true;
				StartCoroutine(AcceptProspect(callback));
			}
		}

		/// <summary>
		/// Time.unscaledDeltaTime lets the one-second wait run even when Time.timeScale is 0. The
		/// loop yields once per frame until the total reaches 1.
		/// </summary>
		private IEnumerator AcceptProspect(Action<IBazaarPresenter, ProspectPresentation> callback)
		{
			Animator.SetTrigger("ChallengeSuccess");
			var count = 0f;
			var total = 1f;
			while (count < total)
			{
				count += Time.unscaledDeltaTime;
				yield return null;
			}
			callback(_bazaarPres, _prospectPres);
		}

		#region IView implementation

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Bazaar/BazaarItemPresenter"; }
		}
		#endregion

		public int ReturnBazaarItemId()
		{
			return BazaarItemId;
		}
	}
}
