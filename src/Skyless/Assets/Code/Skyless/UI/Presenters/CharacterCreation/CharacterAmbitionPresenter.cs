/*
 * Builds the ambition step of character creation. Initialise makes one choice presenter per child
 * branch of the given ambition event, and extends each description with the branch's default event
 * text from the event repository. Clicking a choice records BranchId, sets the creation
 * presenter's origin icon and passes the branch to the supplied callback. OnEnable and
 * HandleActivation fill and show the shared description panel. HandleActivation selects the first
 * choice, or the random button when there is none.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterAmbitionPresenter : Presenter, ICharacterAmbitionPresenter
    {
        #region Private Fields

        /// <summary>
        /// First choice created by Initialise, used as the initial gamepad selection.
        /// </summary>
        private GameObject _firstSelection;
        private List<ICharacterChoicePresenter> _choicePresenters;
        private ICharacterCreationPresenter _creationPresenter;
        private ICharacterChoicePresenter _choice;
        private readonly Dictionary<int, BranchPresentation> _branches = new Dictionary<int, BranchPresentation>();
        private string _title = "请选择一种抱负。";
        private string _description = "你的人生目标是什么？";
        private Action<BranchPresentation, ICharacterChoicePresenter> _choiceAction;

        [Inject] private readonly IPresenterFactory<ICharacterChoicePresenter> _choiceFactory;
        [Inject] private readonly IRandomUtility _randomUtility;
        [Inject] private readonly IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private readonly IEventRepository _eventRepository;

        #endregion Private Fields
        #region Public Fields

        public Transform ViewportContent;

        #endregion Public Fields

        #region Public Properties

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/CharacterCreation/CharacterAmbition";
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void OnEnable()
        {
            if (_creationPresenter != null)
            {
                _creationPresenter.PanelDescription.text = _title + "\n\n" + _description;
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Starts a fresh choice list and clears the branch map before building. A child id that
        /// appears twice makes Dictionary.Add throw.
        /// </summary>
        public void Initialise(EventPresentation ambitionEvent, Action<BranchPresentation, ICharacterChoicePresenter> onClick, ICharacterCreationPresenter creationPres)
        {
            _choicePresenters = new List<ICharacterChoicePresenter>();
            _choiceAction = onClick;
            _creationPresenter = creationPres;
            _branches.Clear();
            var isFirst = true;

            foreach (var childBranch in ambitionEvent.ChildBranches)
            {
                _branches.Add(childBranch.Id, childBranch);
                var choicePresenter = _choiceFactory.Create(ViewportContent, string.Empty);
                // Per-iteration copy captured by the click closure below.
                var currentBranch = childBranch;

                //Fetch default event description of the embedded branch
                var desc = childBranch.Description;
                // Looks the branch up again in the repository by event id and branch id. If the
                // branch or its default event is missing, the description stays as the branch's
                // own text.
                var branch = _eventRepository.Get(ambitionEvent.Id).ChildBranches.FirstOrDefault(x => x.Id == childBranch.Id);
                if (branch != null)
                {
                    var descEvent = branch.DefaultEvent;
                    if (descEvent != null)
                    {
                        var eventDesc = descEvent.Description;
                        // Square brackets become descriptive tags, so "a [b] c" turns into "a
                        // <descriptive>b</descriptive> c", which is then appended on a new line.
                        eventDesc = eventDesc.Replace("[", "<descriptive>");
                        eventDesc = eventDesc.Replace("]", "</descriptive>");
                        desc += "\n" + eventDesc;
                    }
                }

                // The click handler sets BranchId before OnChoice, so the callback sees the new
                // id.
                choicePresenter.Initialize(childBranch, desc, () =>
                {
                    BranchId = currentBranch.Id;
                    OnChoice(currentBranch, choicePresenter);
                }, creationPres.ReturnIcon(childBranch.Name), false);
                _choicePresenters.Add(choicePresenter);

                if (isFirst)
                {
                    _firstSelection = choicePresenter.Trans.gameObject;
                    isFirst = false;
                }
            }
        }

        private void OnChoice(BranchPresentation currentBranch, ICharacterChoicePresenter choicePres)
        {
            _creationPresenter.OriginChoice.SetIcon(choicePres.ReturnIcon());
            _choiceAction.Invoke(currentBranch, choicePres);
        }

        /// <summary>
        /// Falls back to the random button when Initialise created no choices, so a control still
        /// gets the initial selection.
        /// </summary>
        public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            if (_firstSelection != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelection);
            }
            else
            {
                _runtimeInputHandler.SetFirstSelected(randomBtn.gameObject);
            }
            _runtimeInputHandler.SetBackAction(DummyBackMethod);

            _creationPresenter.PanelDescription.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unlike CaptainsMakingPresenter.SetSelectedBranch, this also removes the chosen item's
        /// highlight. Every other choice is deselected, compared by reference.
        /// </summary>
        public void SetSelectedAmbition(ICharacterChoicePresenter choicePres)
        {
            _choice = choicePres;
            _choice.SelectedChoice();
            _choice.FinishAnimation();
            _choice.RemoveHighlight();

            //Deselect all other ambitions
            foreach (ICharacterChoicePresenter presenter in _choicePresenters.Where(x => x != _choice))
            {
                presenter.Deselect();
            }
        }

        /// <summary>
        /// Back action that only re-registers itself, so a back press leaves the step unchanged.
        /// </summary>
        public void DummyBackMethod()
        {
            _runtimeInputHandler.SetBackAction(DummyBackMethod);
        }


        /// <summary>
        /// Random pick among the loaded branch ids. It sets BranchId only, without running the
        /// choice callback or touching selection.
        /// </summary>
        public void Random()
        {
            BranchId = _randomUtility.RandomTake(_branches.Keys.ToList());
        }

        public int? BranchId { get; private set; }

        #endregion Public Methods
    }
}
