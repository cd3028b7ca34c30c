/*
 * Drives a twist in three stages, called in order. Initialize sets the text and hides Continue.
 * CreateBranch builds each branch into Content and tracks it, and DeleteAllExcept then cuts the
 * tracked set down to one. UnhideContinueButton reveals Continue, which destroys this view and
 * lets the storylet service and controller decide what comes next.
 */
using System.Collections.Generic;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    /// <summary>
    /// A twist in a storylet: its branches are laid out, then all but the one that came to pass are
    /// removed and Continue is shown. Continue goes on to the event the twist's result links to, or ends the
    /// storylet.
    /// </summary>
    public class StoryletTwistPresenter : Presenter, IStoryletTwistPresenter
    {
        [Inject]
        private IPresenterFactory<IBranchPresenter> _branchFactory;
        [Inject]
        private IStoryletService _storyletService;
        [Inject]
        private IStoryletController _storyletController;

        public HyperText Title;
        public HyperText Description;
        public RectTransform Content;
        public Button ContinueButton;

        /// <summary>
        /// Every branch made by CreateBranch, so DeleteAllExcept can reach them. After that call it
        /// holds only the kept branch.
        /// </summary>
        private readonly List<IBranchPresenter> _branches = new List<IBranchPresenter>();

        public override string PrefabPath => "Prefabs/UI/Views/Storylet/StoryletTwist";

        /// <summary>
        /// Continue starts hidden and appears only through UnhideContinueButton.
        /// </summary>
        public void Initialize(EventPresentation eventPresentation)
        {
            Title.text = eventPresentation.Name;
            Description.text = eventPresentation.Description;
            ContinueButton.gameObject.SetActive(false);
            ContinueButton.SetOnClick(Continue);
        }

        public IBranchPresenter CreateBranch(BranchPresentation item)
        {
            var branch = _branchFactory.Create(Content);
            branch.Initialize(item, null);
            _branches.Add(branch);
            return branch;
        }

        public Transform FetchContentTransform()
        {
            return Content;
        }

        /// <summary>
        /// Branches are compared by reference. With tracked branches A, B and C and except B, A and
        /// C are destroyed and the list becomes just B. The list is cleared only after the loop, so
        /// it is not changed while being iterated.
        /// </summary>
        public void DeleteAllExcept(IBranchPresenter except)
        {
            foreach (var branch in _branches)
            {
                if (branch != except)
                {
                    branch.Destroy();
                }
            }
            _branches.Clear();
            _branches.Add(except);
        }

        public void UnhideContinueButton()
        {
            ContinueButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// The eligibility check runs after EndTwistResultEventAndGoToLinked, so it judges the
        /// event that call moves to, not the twist.
        /// </summary>
        private void Continue()
        {
            Destroy();
            _storyletService.EndTwistResultEventAndGoToLinked();
            // A successful result reopens the storylet view through InStorylets; any failed result
            // ends storylets.
            if (_storyletService.CheckAtEventEligibility().IsSuccess)
            {
                _storyletController.InStorylets();
            }
            else
            {
                _storyletController.EndStorylets();
            }
        }
    }
}
