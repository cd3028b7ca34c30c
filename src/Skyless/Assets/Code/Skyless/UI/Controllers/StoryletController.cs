/*
 * Runs the storylet side panel through the storylet service: a list of previews, one storylet with
 * its branch buttons, and a result view. Each view is built by SwitchContent, which first destroys
 * the current panel and its content presenters. _panel and _content always hold what is on screen
 * now. Choosing a branch asks the service for the outcome and may play a challenge animation
 * first. It then shows twists, a result event or plain messages. Closing a result normally calls
 * EndStorylets, which ends the event, unlocks storylet changes and runs any game-end or return
 * action. A HUD notifier counts the available storylets and opens the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Storylets in a side panel: the list of storylets available where the character is, a storylet with its
    /// branches, and the result of a branch, through the storylet service. The notifier in the HUD counts the
    /// storylets available and opens the list.
    /// </summary>
    public class StoryletController : Controller, IStoryletController
    {
        private readonly IStoryletService _storyletService;
        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IStoryletTwistController _twistController;
        private readonly IExoticEffectService _exoticEffectService;
        private readonly IPresenterFactory<INotifierPresenter> _notifierFactory;
        private readonly IPresenterFactory<IScrollPanelPresenter> _panelFactory;
        private readonly IPresenterFactory<IEventPreviewPresenter> _previewFactory;
        private readonly IPresenterFactory<IStoryletInPresenter> _inFactory;
        private readonly IPresenterFactory<IBranchPresenter> _branchFactory;
        private readonly IPresenterFactory<IStoryletEndPresenter> _endFactory;
        /// <summary>
        /// Every presenter built for the panel; ClearContent destroys them all on each switch.
        /// </summary>
        private readonly List<IPresenter> _content = new List<IPresenter>();
        private INotifierPresenter _notifier;
        /// <summary>
        /// Kept so a repeated InitController replaces the title-screen subscription instead of
        /// stacking another.
        /// </summary>
        private IDisposable _returnToTitle;
        private IScrollPanelPresenter _panel;
        /// <summary>
        /// Given selection again after EndStorylets, when it has been stored.
        /// </summary>
        private GameObject _indexButton;
        /// <summary>
        /// True while a challenge animation runs; it blocks further branch choices and is reset by
        /// ClearContent.
        /// </summary>
        private bool _choosing;

        public StoryletController(IStoryletService storyletService, ICharacterService characterService,
            IGameState gameState, IRuntimeInputHandler runtimeInputHandler, IUIRedrawService redrawService,
            IStoryletTwistController twistController, IExoticEffectService exoticEffectService,
            IPresenterFactory<INotifierPresenter> notifierFactory,
            IPresenterFactory<IScrollPanelPresenter> panelFactory, IPresenterFactory<IEventPreviewPresenter> previewFactory,
            IPresenterFactory<IStoryletInPresenter> inFactory, IPresenterFactory<IBranchPresenter> branchFactory,
            IPresenterFactory<IStoryletEndPresenter> endFactory)
        {
            _storyletService = storyletService;
            _characterService = characterService;
            _gameState = gameState;
            _runtimeInputHandler = runtimeInputHandler;
            _twistController = twistController;
            _exoticEffectService = exoticEffectService;
            _notifierFactory = notifierFactory;
            _panelFactory = panelFactory;
            _previewFactory = previewFactory;
            _inFactory = inFactory;
            _branchFactory = branchFactory;
            _endFactory = endFactory;
            redrawService.AssignStoryletController(this);
        }

        public INotifierPresenter StoryletNotification
        {
            get { return _notifier; }
        }

        /// <summary>
        /// The presenters now in the storylet panel (the list, a storylet and its branches, or a result).
        /// </summary>
        public IList<IPresenter> Content
        {
            get { return _content; }
        }

        public bool IsOpen
        {
            get { return _panel != null; }
        }

        public void InitController()
        {
            // Destroying the old notifier first leaves exactly one after repeated calls.
            if (_notifier != null)
            {
                _notifier.Destroy();
            }
            _notifier = _notifierFactory.Create(Director.Notifications, string.Empty);
            _notifier.SetOnClick(AvailableStorylets);
            UpdateStoryletNotifierNumber();
            if (_returnToTitle != null)
            {
                _returnToTitle.Dispose();
            }
            // As the footer and the HUDs do, the notifier goes when the player returns to the title screen.
            _returnToTitle = _gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => ClearNotifier());
        }

        private void ClearNotifier()
        {
            if (_notifier != null)
            {
                _notifier.Destroy();
                _notifier = null;
            }
        }

        public void UpdateStoryletNotifierNumber()
        {
            var character = _characterService.CurrentCharacter;
            // Does nothing before InitController or without a character; the count is taken for
            // the character's setting and current area.
            if (_notifier == null || character == null)
            {
                return;
            }
            _notifier.UpdateNumber(_storyletService.GetStoryletsAvailableCount(character.Setting, character.CurrentArea));
        }

        /// <summary>
        /// A storylet the character must play comes first; otherwise one left open in a save is taken up again.
        /// </summary>
        public void CheckForStartingEvent()
        {
            var mustEvent = _storyletService.CheckForMustEvent();
            if (mustEvent.IsSuccess)
            {
                // The service is told of the must event before it is shown.
                _storyletService.EnteredMustEvent();
                ShowEvent(mustEvent.Content, PanelOrder.Primary);
                return;
            }
            var atEvent = _storyletService.CheckAtEventEligibility();
            if (atEvent.IsSuccess)
            {
                ShowEvent(atEvent.Content, PanelOrder.Primary);
            }
        }

        public void StoryletCheck()
        {
            UpdateStoryletNotifierNumber();
            CheckForStartingEvent();
        }

        public void StoreIndexButton(GameObject indexButton)
        {
            _indexButton = indexButton;
        }

        public void AvailableStorylets()
        {
            var area = _storyletService.GetCurrentArea();
            var events = _storyletService.GetAlwaysEvents();
            SwitchContent(() =>
            {
                // Closing the list just clears the panel. The title falls back to "Storylets" when
                // the service gives no area.
                OpenPanel(PanelOrder.Primary, area != null ? area.Name : "Storylets", () => ClearPanel(false));
                foreach (var preview in events)
                {
                    var presenter = _previewFactory.Create(_panel.GetContent(), string.Empty);
                    var id = preview.Id;
                    presenter.Initialize(preview, () => GoToIn(id));
                    _content.Add(presenter);
                }
                _panel.Description = events.Count == 0 ? "There is nothing to do here for now." : string.Empty;
                SelectFirst();
            }, true, false);
        }

        public void GoToIn(int storyletId)
        {
            OpenStorylet(storyletId, PanelOrder.Primary);
        }

        public void OpenOfficerStorylet(int id, PanelOrder officersPanel)
        {
            OpenStorylet(id, officersPanel);
        }

        public void InStorylets()
        {
            // Only resumes an event left open; unlike CheckForStartingEvent, it looks for no must
            // event.
            var atEvent = _storyletService.CheckAtEventEligibility();
            if (atEvent.IsSuccess)
            {
                ShowEvent(atEvent.Content, PanelOrder.Primary);
            }
        }

        public void GoToDiscoveryMustEvent(int storyletId)
        {
            // On failure the service's message is shown and the panel stays as it was.
            var forced = _storyletService.ReturnForceSuccess(storyletId);
            if (!forced.IsSuccess)
            {
                Alerter.Basic("Storylet", forced.Message);
                return;
            }
            _storyletService.EnteredMustEvent();
            ShowEvent(forced.Content, PanelOrder.Primary);
        }

        /// <summary>
        /// Leaves the storylet; an end of the game or a way home its result set in motion follows.
        /// </summary>
        public void EndStorylets()
        {
            // The event is ended and the panel cleared before the game-end and return actions run,
            // so those actions start from an empty storylet panel; when both are present, both
            // run.
            _storyletService.EndEvent();
            _gameState.CannotChangeStorylet.Value = false;
            ClearPanel(false);
            UpdateStoryletNotifierNumber();
            if (_indexButton != null)
            {
                _runtimeInputHandler.SetFirstSelected(_indexButton);
            }
            var gameEnd = _exoticEffectService.ReturnGameEndEffect();
            if (gameEnd != null)
            {
                gameEnd.Invoke();
            }
            var goHome = _exoticEffectService.ReturnReturnAction();
            if (goHome != null)
            {
                goHome.Invoke();
            }
        }

        public void ProcessIndexSwitching()
        {
            if (IsOpen)
            {
                DisposePresenter();
            }
        }

        public void DisposePresenter()
        {
            ClearPanel(false);
        }

        public void ClearPanel(bool keepSecondary)
        {
            // Content is destroyed even when there is no panel, so stale presenters never outlive
            // it.
            ClearContent();
            if (_panel == null)
            {
                return;
            }
            if (!_panel.Equals(null))
            {
                // keepSecondary is passed on to the Director; the game unpauses only if no panel
                // is left.
                Director.ClearPanel(_panel.CurrentLocation, keepSecondary);
            }
            _panel.Destroy();
            _panel = null;
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        /// <summary>
        /// Builds new content in place of the old: at once, or behind a fade.
        /// </summary>
        public void SwitchContent(Action contentGeneration, bool instant, bool keepSecondary, Action endAction = null)
        {
            Action swap = () =>
            {
                // The clear happens inside swap, so during a crossfade the old content stays
                // visible until the fade runs swap.
                ClearPanel(keepSecondary);
                contentGeneration.Invoke();
                if (endAction != null)
                {
                    endAction.Invoke();
                }
            };
            if (instant)
            {
                swap.Invoke();
            }
            else
            {
                Director.Crossfade(FadeTimes.Fast, swap);
            }
        }

        private void OpenStorylet(int storyletId, PanelOrder order)
        {
            // On failure the service's message is shown and nothing else changes.
            var begun = _storyletService.TryToBeginEvent(storyletId);
            if (!begun.IsSuccess)
            {
                Alerter.Basic("Storylet", begun.Message);
                return;
            }
            _storyletService.EnteredEvent();
            ShowEvent(begun.Content, order);
        }

        private void ShowEvent(EventPresentation eventPresentation, PanelOrder order)
        {
            SwitchContent(() =>
            {
                // The panel's close and back both run GoBack.
                OpenPanel(order, eventPresentation.Name, GoBack);
                var storylet = _inFactory.Create(_panel.GetContent(), string.Empty);
                storylet.Initialize(eventPresentation);
                _content.Add(storylet);
                var branches = new List<IBranchPresenter>();
                foreach (var branch in eventPresentation.ChildBranches)
                {
                    var presenter = _branchFactory.Create(storylet.BranchContainer, string.Empty);
                    // Copied into a local so each branch button's closure keeps its own id.
                    var id = branch.Id;
                    presenter.Initialize(branch, () => ChooseBranch(id));
                    branches.Add(presenter);
                    _content.Add(presenter);
                }
                // The storylet presenter gets the scroll rect and this call's branch presenters.
                storylet.StorePanel(_panel.ScrollRect, branches);
                // A storylet the character is in cannot be left for another until it ends.
                _gameState.CannotChangeStorylet.Value = true;
                SelectFirst();
            }, true, false);
        }

        /// <summary>
        /// A branch with a challenge first plays the roll on the branch (success or failure), then the result is
        /// shown; the other branches cannot be chosen meanwhile.
        /// </summary>
        private void ChooseBranch(int branchId)
        {
            if (_choosing)
            {
                return;
            }
            var chosen = _storyletService.TryGoToBranch(branchId);
            if (!chosen.IsSuccess)
            {
                Alerter.Basic("Storylet", chosen.Message);
                return;
            }
            // The branch presenter is found by its id and cast to MonoBehaviour so the animation
            // can run as a coroutine on it.
            var branch = _content.OfType<IBranchPresenter>().FirstOrDefault(x => x.ReturnBranch() == branchId) as MonoBehaviour;
            // Without that presenter, or with no difficulty result among the messages, the outcome
            // is shown at once.
            if (branch == null || !chosen.Content.OfType<DifficultyResultPresentation>().Any())
            {
                ShowChosenBranch(branchId, chosen.Content);
                return;
            }
            _choosing = true;
            // Every branch button is made non-interactable until the callback shows the outcome,
            // which destroys these presenters.
            _content.OfType<IBranchPresenter>().ToList().ForEach(x => x.Button.interactable = false);
            branch.StartCoroutine(((IBranchPresenter)branch).ShowChallengeResult(chosen.Content, chosen.IsCompromisedSuccess, () =>
            {
                _choosing = false;
                ShowChosenBranch(branchId, chosen.Content);
            }));
        }

        private void ShowChosenBranch(int branchId, IEnumerable<IResultPresentation> messages)
        {
            if (_storyletService.AtEventHasTwists())
            {
                // The order is read before ClearPanel nulls _panel; the twist panel's close runs
                // EndStorylets.
                var order = _panel.CurrentLocation;
                var twist = _storyletService.GoToBranch(branchId);
                ClearPanel(false);
                OpenPanel(order, twist.Name, EndStorylets);
                _twistController.TwistStorylets(twist);
                return;
            }
            var result = _storyletService.GetResultEventAndMessages();
            if (result.IsSuccess)
            {
                _storyletService.EnteredResultEvent();
                // The event reached after entering the result; its exotic effects are processed
                // with this controller before the result is drawn.
                var reached = _characterService.CurrentCharacter.AtEvent;
                if (reached != null && !string.IsNullOrEmpty(reached.ExoticEffects))
                {
                    _exoticEffectService.ProcessExoticEffectsString(reached.ExoticEffects, this);
                }
                ShowResult(result.Content.Key, result.Content.Value);
            }
            else
            {
                // Without a result event, the panel shows the branch's messages under the title
                // "Result".
                ShowResult(null, messages);
            }
        }

        private void ShowResult(EventPresentation resultEvent, IEnumerable<IResultPresentation> messages)
        {
            // Read here because SwitchContent's ClearPanel nulls _panel before the content is
            // built.
            var order = _panel.CurrentLocation;
            SwitchContent(() =>
            {
                Action onClose = EndStorylets;
                if (_storyletService.AtEventLinksDirectly())
                {
                    // The one branch that leads on is taken when the player goes on, not before.
                    onClose = () =>
                    {
                        var linked = _storyletService.ReturnLinkedEventPresentation();
                        if (linked.IsSuccess)
                        {
                            ShowEvent(linked.Content, order);
                        }
                        else
                        {
                            EndStorylets();
                        }
                    };
                }
                OpenPanel(order, resultEvent != null ? resultEvent.Name : "Result", onClose);
                var end = _endFactory.Create(_panel.GetContent(), string.Empty);
                // Null messages become an empty sequence.
                end.Initialize(resultEvent, messages ?? Enumerable.Empty<IResultPresentation>());
                _content.Add(end);
            }, true, false);
        }

        /// <summary>
        /// The panel's close button and the back input both run onClose.
        /// </summary>
        private void OpenPanel(PanelOrder order, string title, Action onClose)
        {
            var slot = order == PanelOrder.Primary ? Director.PrimaryPanel : Director.SecondaryPanel;
            // A secondary panel is never opened alone: with no panels up, a Secondary request
            // opens in the Primary slot.
            if (order == PanelOrder.Secondary && Director.PanelsEmpty())
            {
                order = PanelOrder.Primary;
                slot = Director.PrimaryPanel;
            }
            _panel = _panelFactory.Create(slot, string.Empty);
            _panel.Title = title;
            // The panel's toggle opens the list and closes by clearing the panel.
            _panel.SetToggleFunctions(AvailableStorylets, () => ClearPanel(false));
            Director.SetPanel(_panel, order);
            _panel.OnCloseClick.Subscribe(x => onClose());
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _runtimeInputHandler.SetBackAction(onClose);
        }

        private void GoBack()
        {
            // An unlocked panel is simply closed. A locked one asks the service, and on failure
            // the panel stays as it is.
            if (!_gameState.CannotChangeStorylet.Value)
            {
                ClearPanel(false);
                return;
            }
            var back = _storyletService.GoBackFromStorylet();
            if (back.IsSuccess)
            {
                _gameState.CannotChangeStorylet.Value = false;
                AvailableStorylets();
            }
        }

        private void SelectFirst()
        {
            // Branch buttons come before preview buttons; with neither, the selection is left
            // unchanged.
            var first = _content.OfType<IBranchPresenter>().Select(x => x.Button)
                .Concat(_content.OfType<IEventPreviewPresenter>().Select(x => x.Button)).FirstOrDefault();
            if (first != null)
            {
                _runtimeInputHandler.SetFirstSelected(first.gameObject);
            }
        }

        private void ClearContent()
        {
            _content.ForEach(x => x.Destroy());
            _content.Clear();
            _choosing = false;
        }
    }
}
