/*
 * Builds one storylet branch (choice) card from a BranchPresentation: name, description, an
 * optional challenge icon, a row of requirement icons and a click handler, plus a challenge-result
 * animation and a requirements modal. Initialize must run first, since it sets _theBranch, which
 * DisplayRequirementModal and ObjectGlowScript setup read, and it subscribes to GamepadActive so
 * that switching input device shows or hides the open modal's Close button and navigation hint.
 * The modal replaces the runtime back action with CloseModal and remembers the previous one, and
 * CloseModal puts it back and returns selection to this card. Update keeps the tallest layout
 * height seen so far for IBranchPresenter.UiHeight, and OnDestroy disposes the gamepad
 * subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Candlelight.UI;
using DG.Tweening;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using ModestTree;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Object = System.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class BranchPresenter : Presenter, IBranchPresenter, ISelectHandler, IDeselectHandler
    {
        [Inject] private IPresenterFactory<IChallengePresenter> _challengeFactory;
        [Inject] private IPresenterFactory<IRequirementPresenter> _requirementFactory;
        [Inject] private IPresenterFactory<IQualityInfoModalPresenter> _qualityInfoFactory;
        [Inject] private IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        [Inject] private IUIDirector _director;
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private IGamepadNavService _gamepadNavService;
        [Inject] private IGameState _gameState;

        /// <summary>
        /// Copied from BranchPresentation.Id in Initialize and returned by ReturnBranch.
        /// </summary>
        [ReadOnly] public int BranchId;

        /// <summary>
        /// Backing field for Disabled, which also keeps Button.interactable in step with it.
        /// </summary>
        private bool _disabled;

        public Button Button;
        /// <summary>
        /// Tallest rect height seen by Update since the last Initialize; 0 means nothing has been
        /// measured yet.
        /// </summary>
        private float _uiHeight;

        /// <summary>
        /// Set by OnSelect and cleared by OnDeselect, so it follows the EventSystem's selection of
        /// this object.
        /// </summary>
        private bool _currentlySelected;

        public GameObject ChallengeContainer;

        public Transform RequirementContainer;

        public HyperText Name;
        public HyperText Description;

        public Animator Animator;

        /// <summary>
        /// Subscriptions made in Initialize, disposed together in OnDestroy.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>();

        public AudioClip ClickSFX;

        /// <summary>
        /// Locked branches get a non-interactable button, so they cannot be clicked.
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

        /// <summary>
        /// Animator trigger names used by ShowChallengeResult; they must match the trigger
        /// parameters in the prefab's animator controller.
        /// </summary>
        private const string SUCCESS_TRIGGER = "ChallengeSuccess";
        private const string COMPROMISED_TRIGGER = "ChallengeCompromised";
        private const string FAIL_TRIGGER = "ChallengeFail";

        Button IBranchPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        float IBranchPresenter.UiHeight
        {
            get { return _uiHeight; }
        }

        bool IBranchPresenter.CurrentlySelected
        {
            get { return _currentlySelected; }
        }

        Animator IBranchPresenter.Animator
        {
            get { return Animator; }
        }

        public IChallengePresenter ChallengePresenter;
        public List<IRequirementPresenter> RequirementPresenters;
        public VerticalLayoutGroup VerticalLayoutGrp;

        private BranchPresentation _theBranch;

        public void Initialize(BranchPresentation theBranch, Action onClick)
        {
            // Reset measurement and selection state so the card starts unmeasured and unselected.
            _currentlySelected = false;
            _uiHeight = 0;

            BranchId = theBranch.Id;

            Name.text = theBranch.Name;
            Description.text = theBranch.Description;

            Button.SetOnClick(onClick);

            // A challenge icon is built only when there is exactly one challenge; with zero or
            // several, ChallengeContainer is left as the prefab has it and ChallengePresenter is
            // not assigned.
            if (theBranch.Challenges.Count == 1)
            {
                ChallengeContainer.SetActive(true);

                ChallengePresenter = _challengeFactory.Create(ChallengeContainer.transform, string.Empty);
                ChallengePresenter.Initialize(theBranch.Challenges.First());
            }

            // A fresh list each call, with one small requirement icon per quality requirement, in
            // the given order.
            RequirementPresenters = new List<IRequirementPresenter>();

            foreach (var qrequirement in theBranch.QualityRequirements)
            {
                var requirement = _requirementFactory.Create(RequirementContainer, string.Empty);
                requirement.Initialize(qrequirement);
                RequirementPresenters.Add(requirement);
            }

            Disabled = theBranch.IsLocked;

            // Separate listener that plays ClickSFX on every click, in addition to onClick.
            Button.onClick.AddListener(() =>
            {
                Sound.PlaySelectSfx(ClickSFX);
            });

            _theBranch = theBranch;
            
            // The glow behaviour is optional on the prefab; it is told whether the branch has
            // requirements, so a card with none can behave differently.
            if (ObjectGlowScript!= null)
            {
                var hasRequirements = _theBranch.QualityRequirements.Count > 0;
                ObjectGlowScript.Init(hasRequirements);
            }

            // Between them the two filtered subscriptions call ToggleCloseBtn whenever
            // GamepadActive emits true or false; before any modal opens, ToggleCloseBtn finds both
            // modal fields null and does nothing.
            _disposables.Add(_gameState.GamepadActive.Where((x => x)).Subscribe(y => ToggleCloseBtn()));
            _disposables.Add(_gameState.GamepadActive.Where((x => !x)).Subscribe(y => ToggleCloseBtn()));
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/BranchPresenter"; }
        }

        public int ReturnBranch()
        {
            return BranchId;
        }

        public void SetSelected(bool isSelected)
        {
        }

        /// <summary>
        /// Keeps the largest height measured, so a shrinking layout does not lower UiHeight; e.g.
        /// frames measuring 0, 120 and 80 leave _uiHeight at 120.
        /// </summary>
        void Update()
        {
            if (_uiHeight <= 0f || Trans.rect.height > _uiHeight)
            {
                _uiHeight = Trans.rect.height;
            }
        }

        /// <summary>
        /// Coroutine that plays the success, compromised-success or fail animation and sound from
        /// the first DifficultyResultPresentation in messages, waits about one second, then runs
        /// callback. With no such message it plays nothing and runs callback on its first step.
        /// </summary>
        public IEnumerator ShowChallengeResult(IEnumerable<IResultPresentation> messages, bool isCompromisedSuccess,
            Action callback)
        {
            var message = messages.OfType<DifficultyResultPresentation>().FirstOrDefault();

            if (message != null)
            {
                if (message.Succeeded)
                {
                    Animator.SetTrigger(isCompromisedSuccess ? COMPROMISED_TRIGGER : SUCCESS_TRIGGER);
                    Sound.Play(isCompromisedSuccess ? Sound.SFXList.ChallengePartialFail : Sound.SFXList.ChallengeSuccess);
                }
                else
                {
                    Animator.SetTrigger(FAIL_TRIGGER);
                    Sound.Play(Sound.SFXList.ChallengeFail);
                }
                // The wait adds unscaled frame time, so it still lasts about one real second when
                // Time.timeScale is 0 or changed.
                var count = 0f;
                var total = 1.0f;
                while (count < total)
                {
                    count += Time.unscaledDeltaTime;
                    yield return null;
                }
            }

            callback();
        }

        public void OnSelect(BaseEventData eventData)
        {
            _currentlySelected = true;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _currentlySelected = false;
        }

        Action _previousBackAction;
        private IQualityInfoModalPresenter _modalPresenter;
        private Button _modalCloseBtn;
        private GameObject _modalNavInfo;

        public SelectedObjGlowBehaviour ObjectGlowScript;

        /// <summary>
        /// Opens a modal listing this branch's requirements for gamepad-friendly browsing; does
        /// nothing when the branch has no requirements.
        /// </summary>
        public void DisplayRequirementModal()
        {
            if(_theBranch.QualityRequirements.Count <= 0) return;

            // The current back action is saved before it is replaced, so CloseModal can restore
            // it.
            _previousBackAction = _runtimeInputHandler.ReturnBackAction();

            var qualityModal = _qualityInfoFactory.Create(_director.Modal, string.Empty);
            // The modal starts with the first requirement's tooltip as its text.
            qualityModal.Init("Choice Requirements",_theBranch.QualityRequirements[0].Tooltip);
            
            var closeButton = _buttonFactory.Create(qualityModal.ButtonContainer(), string.Empty);
            closeButton.ButtonText = "Close";
            closeButton.WhenClickButton.Subscribe((x) => CloseModal());
            var nav = closeButton.Button.navigation;
            // Navigation is turned off so gamepad movement never lands on the Close button, which
            // is for mouse use only.
            nav.mode = Navigation.Mode.None;
            closeButton.Button.navigation = nav;

            // Hidden here; ToggleCloseBtn below shows it again only when no gamepad is active.
            closeButton.Button.gameObject.SetActive(false);

            var firstSelectable = true;
            IRequirementPresenter previousRequirement = null;
            string previousTooltip = string.Empty;
            // Requirements are listed in reverse order. E.g. A, B, C become C, B, A: C gets first
            // selection, B is linked horizontally after C and A after B.
            var orderedQualities = _theBranch.QualityRequirements.AsEnumerable().Reverse().ToList();
            
            foreach (var q in orderedQualities)
            {
                var requirement = _requirementFactory.Create(qualityModal.RequirementContainer, string.Empty);
                requirement.InitializeForModal(q);
                // The first created icon becomes the selected object and gets Explicit navigation
                // mode; each later icon is linked to the one before it by MapHorizontalNavigation.
                if (firstSelectable)
                {
                    _runtimeInputHandler.SetFirstSelected(requirement.Trans.gameObject);
                    firstSelectable = false;
                    var nav1 = requirement.Button.navigation;
                    nav1.mode = Navigation.Mode.Explicit;
                    requirement.Button.navigation = nav1;
                }
                else
                    _runtimeInputHandler.MapHorizontalNavigation(previousRequirement.Button, requirement.Button);
                
                // Each button is stored with its own tooltip one step late, once the loop has
                // moved past it; the last one is stored after the loop, so every requirement
                // button is stored exactly once.
                if(previousRequirement != null)
                    qualityModal.StoreButton(previousRequirement.Button, previousTooltip);

                previousTooltip = q.Tooltip;
                previousRequirement = requirement;
            }

            if(previousRequirement != null) 
                qualityModal.StoreButton(previousRequirement.Button, previousTooltip);

            _modalCloseBtn = closeButton.Button;
            _modalNavInfo = qualityModal.NavInfo;
            // Now that the modal's fields are set, shows the Close button for mouse input or the
            // navigation hint for gamepad input.
            ToggleCloseBtn();
            
            _runtimeInputHandler.SetBackAction((CloseModal));

            // Marks the modal as fully built only after its buttons are stored and input is
            // rewired.
            qualityModal.SetupComplete = true;

            _modalPresenter = qualityModal;
        }

        /// <summary>
        /// Shows the Close button when no gamepad is active and the navigation hint when one is;
        /// either part is skipped while its field is null.
        /// </summary>
        private void ToggleCloseBtn()
        {
            if (_modalCloseBtn != null)
            {
                _modalCloseBtn.gameObject.SetActive(!_gameState.GamepadActive.Value);
            }

            if (_modalNavInfo != null)
            {
                _modalNavInfo.SetActive(_gameState.GamepadActive.Value);
            }
        }

        /// <summary>
        /// Disposing the subscriptions stops GamepadActive changes from reaching this presenter
        /// after it is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            _disposables.ForEach((x) => x.Dispose());
            base.OnDestroy();
        }

        /// <summary>
        /// Closes the requirements modal and restores the back action and selection that
        /// DisplayRequirementModal replaced.
        /// </summary>
        void CloseModal()
        {
            // Cleared first so later gamepad toggles no longer touch the closed modal's Close
            // button.
            _modalCloseBtn = null;
            _modalPresenter.Close();
            _runtimeInputHandler.SetBackAction(_previousBackAction);
            _runtimeInputHandler.SetFirstSelected(gameObject);
            _modalPresenter = null;
        }
    }
}
