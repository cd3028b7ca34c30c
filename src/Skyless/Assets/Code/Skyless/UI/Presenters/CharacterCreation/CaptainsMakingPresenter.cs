/*
 * Runs the character-creation step that lists origin branches as a horizontally scrolling row of
 * choice presenters. Init binds the owning creation presenter and resets scroll state, then
 * AddChoice builds one choice per branch and records the branch by id. SetupChoiceNav and
 * SetFirstBranch need those choices to exist. Clicking a choice records BranchId, sets the origin
 * icon and hands the branch to the latest callback. Update eases the scroll view toward a target
 * each frame and shows or hides the arrows.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CaptainsMakingPresenter : Presenter, ICaptainsMakingPresenter
    {
        #region Private Fields

        private List<ICharacterChoicePresenter> _choicePresenters;
        private ICharacterChoicePresenter _choice;
        private ICharacterCreationPresenter _creationPresenter;
        private string _panelDescription;
        private readonly Dictionary<int, BranchPresentation> _branches = new Dictionary<int, BranchPresentation>();
        /// <summary>
        /// Overwritten by every AddChoice call, so all choices report through the callback from the
        /// most recent call.
        /// </summary>
        private Action<BranchPresentation, ICharacterChoicePresenter> _choiceAction;

        #endregion Private Fields

        #region Public Fields

        public Transform ViewportContent;
        public Button RightArrowBtn;
        public Button LeftArrowBtn;
        public ChromelessScrollRect ScrollRect;

        #endregion Public Fields

        #region Private Fields

        private const float LERP_TIME = 0.5f;
        /// <summary>
        /// Target normalised scroll position. 0 is the left end, and ReturnNormalisedPosition gives
        /// the right-hand target; Update lerps the real position toward it.
        /// </summary>
        private float _horizontalPosition = 0;
        private int _itemCount = 0;
        /// <summary>
        /// Whether the last gamepad check saw the final choice on screen. Update uses it to pick
        /// the scroll direction.
        /// </summary>
        private bool _positionedRight = false;

        #endregion Private Fields

        #region Private Fields

        [Inject] private readonly IPresenterFactory<ICharacterChoicePresenter> _choicePresenterFactory;
        [Inject] private readonly IRandomUtility _randomUtility;
        [Inject] private readonly IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private readonly IGameState _gameState;

        #endregion Private Fields

        #region Public Properties

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/CharacterCreation/CaptainsMaking";
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void OnEnable()
        {
            if (_creationPresenter != null)
            {
                _creationPresenter.PanelDescription.text = _panelDescription;
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Resets the scroll target, cached item count and direction, and shows only the right
        /// arrow because the row starts at the left. Listeners are added, not replaced, so each
        /// Init call adds one more listener per arrow.
        /// </summary>
        public void Init(ICharacterCreationPresenter creationPresenter, string panelDescription)
        {
            _creationPresenter = creationPresenter;
            _panelDescription = panelDescription;

            _horizontalPosition = 0;
            RightArrowBtn.onClick.AddListener(() => SlideRight());
            LeftArrowBtn.onClick.AddListener(() => SlideLeft());
            RightArrowBtn.gameObject.SetActive(true);
            LeftArrowBtn.gameObject.SetActive(false);
            _itemCount = 0;
            _positionedRight = false;
        }

        private void SlideRight()
        {
            // Sets the target and takes one easing step now; Update keeps easing toward the same
            // target on later frames.
            _horizontalPosition = ReturnNormalisedPosition(); 

            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition,
                                                                 _horizontalPosition,
                                                                 Time.unscaledDeltaTime / LERP_TIME);
        }

        private void SlideLeft()
        {
            _horizontalPosition = 0f; 
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition,
                                                                 _horizontalPosition,
                                                                 Time.unscaledDeltaTime / LERP_TIME);
        }

        /// <summary>
        /// With a gamepad active, each choice refreshes its OnScreen flag: a visible first choice
        /// means the view is at the left, and a visible last choice means it is at the right. If
        /// the selected choice is off screen, the view slides toward the other side. The lerp uses
        /// t = unscaledDeltaTime / 0.5, about 0.033 at 60 fps, so it closes roughly 3% of the gap
        /// per frame whatever the time scale.
        /// </summary>
        private void Update()
        {
            if (_choicePresenters.Count > 0 && _gameState.GamepadActive.Value)
            {
                _choicePresenters.ForEach(x =>
                {
                    x.OnScreenCheck();
                });

                if (_choicePresenters[0].OnScreen)
                {
                    _positionedRight = false;
                }
                if (_choicePresenters[_choicePresenters.Count - 1].OnScreen)
                {
                    _positionedRight = true;
                }

                var selected = _choicePresenters.FirstOrDefault(x => x.CurrentlySelected);

                //If select is within view, do not change position, else position relevant scroll
                if (selected != null && !selected.OnScreen)
                {
                    if (_horizontalPosition < 1f && _positionedRight == false)
                    {
                        SlideRight();
                    }
                    else if (_horizontalPosition > 0f && _positionedRight == true)
                    {
                        SlideLeft();
                    }
                }
            }

            LeftArrowBtn.gameObject.SetActive((_horizontalPosition >= ReturnNormalisedPosition()));

            RightArrowBtn.gameObject.SetActive((_horizontalPosition <= 0));

            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition,
                                                                 _horizontalPosition,
                                                                 Time.unscaledDeltaTime / LERP_TIME);
        }

        /// <summary>
        /// Right-hand target derived from the content's child count, which is read once and cached.
        /// With 5 children, size is 0.2 and the result is 1 + 0.2 * 2.5 = 1.5, so the target lies
        /// past 1.
        /// </summary>
        public float ReturnNormalisedPosition()
        {
            if (_itemCount == 0)
            {
                _itemCount = ScrollRect.content.gameObject.transform.childCount;
            }

            float size = 1.0f / _itemCount;
            float output = 1f + (size * 2.5f);

            return output;
        }

        public void AddChoice(BranchPresentation branch, Action<BranchPresentation, ICharacterChoicePresenter> choiceSelected)
        {
            if (_choicePresenters == null)
            {
                _choicePresenters = new List<ICharacterChoicePresenter>();
            }

            _choiceAction = choiceSelected;
            // Dictionary.Add throws on a repeated branch id, so each branch can be added only once
            // per instance.
            _branches.Add(branch.Id, branch);

            var choicePres = _choicePresenterFactory.Create(ViewportContent, string.Empty);

            // The click handler sets BranchId before OnChoice runs, so the callback already sees
            // the new id.
            choicePres.Initialize(branch, branch.Description, () =>
            {
                BranchId = branch.Id;
                OnChoice(branch, choicePres);
            }, _creationPresenter.ReturnIcon(branch.Name), false);
            _choicePresenters.Add(choicePres);
        }

        /// <summary>
        /// Needs at least two choices, because it reads indices 1 and Count - 2. Only the first and
        /// last buttons get explicit navigation: down goes to randomBtn, and each links inward to
        /// its neighbour; middle buttons keep their existing navigation.
        /// </summary>
        public void SetupChoiceNav(Button randomBtn)
        {
            var start = _choicePresenters[0].Button.navigation;
            start.mode = Navigation.Mode.Explicit;
            start.selectOnDown = randomBtn;
            start.selectOnRight = _choicePresenters[1].Button;
            _choicePresenters[0].Button.navigation = start;


            var end = _choicePresenters[_choicePresenters.Count - 1].Button.navigation;
            end.mode = Navigation.Mode.Explicit;
            end.selectOnDown = randomBtn;
            end.selectOnLeft = _choicePresenters[_choicePresenters.Count - 2].Button;
            _choicePresenters[_choicePresenters.Count - 1].Button.navigation = end;
        }

        private void OnChoice(BranchPresentation currBranch, ICharacterChoicePresenter choicePres)
        {    
            _creationPresenter.OriginChoice.SetIcon(choicePres.ReturnIcon());
            _choiceAction.Invoke(currBranch, choicePres);
        }

        public void SetFirstBranch()
        {
            _runtimeInputHandler.SetFirstSelected(_choicePresenters[0].Trans.gameObject);
        }

        /// <summary>
        /// Marks one choice as chosen and finishes its animation, then deselects every other
        /// choice, compared by reference.
        /// </summary>
        public void SetSelectedBranch(ICharacterChoicePresenter choicePres)
        {
            _choice = choicePres;
            _choice.SelectedChoice();
            _choice.FinishAnimation();


            foreach (ICharacterChoicePresenter presenter in _choicePresenters.Where(x => x != _choice))
            {
                presenter.Deselect();
            }
        }

        public override void HandleActivation(UnityEngine.UI.Button randomBtn, ICharacterCreationPresenter charPres)
        {
            _runtimeInputHandler.SetFirstSelected(_choicePresenters[0].Trans.gameObject);
            _runtimeInputHandler.SetBackAction(DummyBackMethod);
        }

        /// <summary>
        /// Registered as the back action. Calling it only registers itself again, so a back press
        /// makes no other change from here.
        /// </summary>
        public void DummyBackMethod()
        {
            _runtimeInputHandler.SetBackAction(DummyBackMethod);
        }

        /// <summary>
        /// Picks a random id from the added branches and updates BranchId without invoking the
        /// choice callback or changing any selection.
        /// </summary>
        public void Random()
        {
            BranchId = _randomUtility.RandomTake(_branches.Keys.ToList());
        }

        /// <summary>
        /// Null until a choice is clicked or Random runs.
        /// </summary>
        public int? BranchId { get; private set; }

        #endregion Public Methods
    }
}
