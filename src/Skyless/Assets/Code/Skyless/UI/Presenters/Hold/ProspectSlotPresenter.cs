/*
 * One prospect in the hold. Init builds its presentation from the prospect, the current character,
 * the story formatter and the remaining demand, then sets the icon and tooltip. Clicking asks for
 * confirmation through the alert controller. Only on confirming is the caller's removal callback
 * given the stored prospect.
 */
using System;
using Priderel.Core;
using Priderel.Presentation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ProspectPresentation = Skyless.Assets.Code.Priderel.Presentation.PresentationData.ProspectPresentation;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class ProspectSlotPresenter : Presenter, IProspectSlotPresenter
    {
	    [Inject] private IAlertController Alerter;
		[Inject] private ICharacterService _characterService;
		[Inject] private IStoryFormatter _formatter;

		public RectTransform Container;
        public Image Icon;
        public Button Button;

        /// <summary>
        /// Supplied by the caller, which does the actual removal; this class only invokes it.
        /// </summary>
        private Action<global::Priderel.Core.Prospect> _removeProspect;

        private global::Priderel.Core.Prospect _prospect;

        public SelectedObjGlowBehaviour GlowScript;

        RectTransform IProspectSlotPresenter.ProspectContainer
        {
            get { return Container; }
        }

        Button IProspectSlotPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        public void Init(global::Priderel.Core.Prospect prospect, Action<global::Priderel.Core.Prospect> removeProspect, int demand)
        {
			var character = _characterService.CurrentCharacter;

			ProspectPresentation data = new ProspectPresentation(prospect, character, _formatter, demand);

            Icon.sprite = ImageHelper.GetIcon(prospect.Request.Image, IconSize.Normal);

            // Demand is the amount still to deliver, so 3 appends "Deliver 3 more to complete this
            // prospect."
            Tooltip.Bind(gameObject, data.Name, data.Description + "\n\n <b>Deliver " + demand + " more to complete this prospect.</b>");

            // The listener reaches the fields only when confirmed, through RemoveProspect, so
            // assigning them after this line still takes effect for any click.
            Button.onClick.AddListener(() => Alerter.WithTwoButtons("Abandon Prospect", "This action will discard your prospect, you will lose any progress made so far. Are you sure you want to abandon this prospect?", "Abandon Prospect", RemoveProspect, "否", false));
            _removeProspect = removeProspect;
            _prospect = prospect;
        }

        void Awake()
        {
            GlowScript.Init(false);
        }

        private void RemoveProspect()
        {
            // Does nothing unless Init has stored both a callback and a prospect.
            if (_removeProspect != null && _prospect != null)
            {
                _removeProspect(_prospect);
            }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/ProspectSlotPresenter"; }
        }
    }
}
