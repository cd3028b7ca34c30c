/*
 * Represents one branch option in character progression. It holds the branch id, name and
 * description, and exposes the button's clicks as ChooseFacet. It also exposes two containers that
 * other code fills with highway-effect and requirement presenters. Initialize copies the values
 * from a BranchPresentation.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Skyless.Utilities;
using Sirenix.OdinInspector;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
	public class FacetTwistPresenter : Presenter, IFacetTwistPresenter {

        [Inject] private IPresenterFactory<IRequirementPresenter> _requirementFactory;

        /// <summary>
        /// Shown read-only in the inspector; Initialize sets it to the branch id.
        /// </summary>
        [ReadOnly] public int BranchId;
        public Button Button;
        public RectTransform HighwayEffects;
        public RectTransform RequirementEffects;
        public HyperText Name;
        public HyperText Description;
        
        public IChallengePresenter ChallengePresenter;
        public List<IRequirementPresenter> RequirementPresenters;

        /// <summary>
        /// The setter lets callers replace the button through the interface. ChooseFacet reads
        /// Button each time it is accessed, so subscriptions made after a replacement listen to the
        /// new button.
        /// </summary>
        Button IFacetTwistPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }
        public IObservable<Unit> ChooseFacet => Button.OnClickAsObservable();

        RectTransform IFacetTwistPresenter.HighwayEffectsContainer => HighwayEffects;

        RectTransform IFacetTwistPresenter.RequirementContainer => RequirementEffects;

        public void Initialize(BranchPresentation theBranch)
        {
            BranchId = theBranch.Id;
            Name.text = theBranch.Name;
            Description.text = theBranch.Description;
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/FacetTwistPresenter";
        
	}

}
