/*
 * Shows one step of character creation as a list of choice cards, one per child branch of an
 * EventPresentation, created through the injected factory under ViewPortContent. Initialise
 * destroys the previous cards and rebuilds them, remembering the first card for gamepad focus and
 * mapping branch ids to branches for Random. Clicking a card records BranchId, updates the
 * creation presenter's affiliation icon, and passes the card, its branch and the parent branch id
 * to the callback given to Initialise. The step's title and description are written into the
 * creation presenter's panel text whenever the object is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterHistoryPresenter : Presenter, ICharacterHistoryPresenter
    {
        [Inject]
        private readonly IPresenterFactory<ICharacterChoicePresenter> _choiceFactory;

        [Inject]
        private readonly IRandomUtility _randomUtility;

        [Inject]
        private readonly IRuntimeInputHandler _runtimeInputHandler;

        public RectTransform ViewPortContent;

        /// <summary>
        /// Cards made by the latest Initialise; they are destroyed and the list cleared at the
        /// start of the next call.
        /// </summary>
        private readonly List<ICharacterChoicePresenter> _childPresenters = new List<ICharacterChoicePresenter>();

        /// <summary>
        /// Branch id to branch for the current cards; Add throws if two child branches share an id.
        /// </summary>
        private readonly Dictionary<int, BranchPresentation> _branches = new Dictionary<int, BranchPresentation>();

        private GameObject _firstSelected;

        private ICharacterCreationPresenter _creationPresenter;

        private string _title = string.Empty;
        private string _description = string.Empty;
        private string _panelDescription;
        private List<ICharacterChoicePresenter> _choicePresenters;
        private ICharacterChoicePresenter _choice;

        public int? BranchId { get; private set; }

        private Action<ICharacterChoicePresenter, BranchPresentation, int> _choiceAction;

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterHistory";

        /// <summary>
        /// Nothing is written before the first Initialise, because _creationPresenter is still null
        /// until then.
        /// </summary>
        private void OnEnable()
        {

            if (_creationPresenter != null)
            { 
                _creationPresenter.PanelDescription.text = _title + "\n\n" + _description;
            }

        }

        public void Initialise(EventPresentation branchPresentation, Action<ICharacterChoicePresenter, BranchPresentation, int> onChooseBranch, string title, string description, ICharacterCreationPresenter creationPres, string panelDesc)
        {
            _choiceAction = onChooseBranch;
            _choicePresenters = new List<ICharacterChoicePresenter>();
            _title = title;
            _description = description;
            _creationPresenter = creationPres;
            _panelDescription = panelDesc;

            BranchId = null;

            // Old cards are destroyed before new ones are made so that repeated initialisation
            // does not stack cards; BranchId was reset just above so no earlier choice carries
            // into this step.
            _childPresenters.ForEach(x => x.Destroy());
            _childPresenters.Clear();
            _branches.Clear();

            bool isFirst = true;
            foreach (var branch in branchPresentation.ChildBranches)
            {
                // Copied for capture by the click callback below, together with childPresenter.
                var currentBranch = branch;
                var childPresenter = _choiceFactory.Create(ViewPortContent, string.Empty);
                _childPresenters.Add(childPresenter);
                _branches.Add(branch.Id, branch);

                childPresenter.Initialize(
                    branch, 
                    branch.Description, 
                    () =>
                    {
                        BranchId = currentBranch.Id;
                        // branchPresentation.ParentBranch is read when the card is clicked, not
                        // when the card is built.
                        OnChooseBranch(childPresenter, currentBranch, branchPresentation.ParentBranch.Id);
                    },
                    _creationPresenter.ReturnIcon(branch.Description),
                    true);

                _choicePresenters.Add(childPresenter);

                // Only the first card created becomes _firstSelected; with no child branches, the
                // value from any earlier Initialise is kept.
                if (isFirst)
                {
                    _firstSelected = childPresenter.Trans.gameObject;
                    isFirst = false;
                }

            }
        }

        private void OnChooseBranch(ICharacterChoicePresenter choicePres, BranchPresentation currBranch, int id)
        {
            _creationPresenter.AffiliationChoice.SetIcon(choicePres.ReturnIcon());
            _choiceAction(choicePres, currBranch, id);
        }

        /// <summary>
        /// Focus goes to the first card, or to the random button if no card was ever built; the
        /// fallback prompt is written only before the first Initialise.
        /// </summary>
        public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            if (_firstSelected != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelected);
            }
            else
            {
                _runtimeInputHandler.SetFirstSelected(randomBtn.gameObject);
            }

            if (_creationPresenter == null)
            {
                charPres.PanelDescription.text = "First, choose your origin.";
            }
        }

        /// <summary>
        /// Picks one key of the current branches through the random utility and sets only BranchId,
        /// without calling the choice callback or changing icons or card highlights.
        /// </summary>
        public void Random()
        {
            BranchId = _randomUtility.RandomTake(_branches.Keys.ToList());

        }

        public void UpdateTitleAndDescription(string title, string description)
        {
            _title = title;
            _description = description;
        }

        /// <summary>
        /// Marks choicePres as chosen, ends its animation and removes its highlight, then deselects
        /// every other card from the latest Initialise.
        /// </summary>
        public void SetSelectedTwist(ICharacterChoicePresenter choicePres)
        {
            _choice = choicePres;
            _choice.SelectedChoice();
            _choice.FinishAnimation();
            _choice.RemoveHighlight();

            foreach (var choice in _choicePresenters.Where(x => x != _choice))
            { 
                choice.Deselect();
            }
        }
    }
}
