using System.Collections.Generic;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// A twist: every branch of the event is shown, one is drawn at random, the others are taken away and the
    /// drawn one is applied through the storylet service.
    /// </summary>
    public class StoryletTwistController : Controller, IStoryletTwistController
    {
        private readonly IPresenterFactory<IStoryletTwistPresenter> _twistFactory;
        private readonly IStoryletService _storyletService;
        private IStoryletTwistPresenter _twistPresenter;

        public StoryletTwistController(IPresenterFactory<IStoryletTwistPresenter> twistFactory,
            IStoryletService storyletService)
        {
            _twistFactory = twistFactory;
            _storyletService = storyletService;
        }

        /// <summary>
        /// The id of the branch the last twist drew, or 0 before any.
        /// </summary>
        public int ChosenBranchId { get; private set; }

        public void TwistStorylets(EventPresentation eventPresentation)
        {
            if (_twistPresenter != null)
            {
                _twistPresenter.Destroy();
            }
            var panel = Director.PanelsEmpty() ? Director.PrimaryPanel : Director.GetCorrectPanel().Value;
            _twistPresenter = _twistFactory.Create(panel, string.Empty);
            _twistPresenter.Initialize(eventPresentation);
            var branches = new List<IBranchPresenter>();
            foreach (var branch in eventPresentation.ChildBranches)
            {
                branches.Add(_twistPresenter.CreateBranch(branch));
            }
            if (branches.Count == 0)
            {
                _twistPresenter.UnhideContinueButton();
                return;
            }
            var chosen = branches[UnityEngine.Random.Range(0, branches.Count)];
            _twistPresenter.DeleteAllExcept(chosen);
            ChosenBranchId = chosen.ReturnBranch();
            _storyletService.Twist(ChosenBranchId);
            _twistPresenter.UnhideContinueButton();
        }
    }
}
