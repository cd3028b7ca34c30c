/*
 * Routes the player's input into UI focus and actions, with gamepad mode held in the shared game
 * state's GamepadActive flag. SetupBinding subscribes to key presses, navigation updates and a
 * per-frame mouse check. These feed ActivateGamepad and DeactivateGamepad, which set the flag, the
 * input module's mouse permission and the event system's selection together. Screens register
 * their first selectable, their menu jump targets and their back, submit and select actions
 * through setters, and only the latest of each is kept. An alert box stores the earlier back
 * action and selection, and closing it puts them back.
 */
using System;
using Rewired.Integration.UnityUI;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    /// <summary>
    /// Joins the player's input to the UI. Navigation input (pad or keys) turns gamepad mode on: the
    /// screen's first selectable gets focus and the pointer is ignored; moving the mouse turns it off
    /// and clears focus. Cancel runs the current back action, submit and select their own actions,
    /// and the left, bottom and right menu controls jump to the objects recorded for them.
    /// </summary>
    public class RuntimeInputHandler : IRuntimeInputHandler
    {
        /// <summary>
        /// Shared state: GamepadActive is both read and written here, and it decides whether focus
        /// is applied right away or later.
        /// </summary>
        private readonly IGameState _gameState;
        /// <summary>
        /// Holds every subscription made by SetupBinding, so clearing it stops all earlier input
        /// handling before the new one starts.
        /// </summary>
        private readonly CompositeDisposable _bindings = new CompositeDisposable();
        /// <summary>
        /// Stays null until a module is assigned, and every use checks for that.
        /// </summary>
        private RewiredStandaloneInputModule _inputModule;
        private IControlsPresenter _controlsPresenter;
        private Action _backAction;
        private Action _submitAction;
        private Action _selectAction;
        /// <summary>
        /// The focus to restore. SetFirstSelected sets it, and DeactivateGamepad replaces it with
        /// the live selection, so going back to the pad puts focus where the player left it.
        /// </summary>
        private GameObject _firstSelected;
        private GameObject _leftObj;
        private GameObject _bottomObj;
        private GameObject _rightObj;
        /// <summary>
        /// True from AlertBoxSelection until AlertBoxClosed. A second alert opened meanwhile does
        /// not overwrite the saved state of the first.
        /// </summary>
        private bool _inAlertBox;
        private GameObject _beforeAlertSelected;
        private Action _beforeAlertBack;
        /// <summary>
        /// Compared each frame, and any change counts as mouse movement.
        /// </summary>
        private Vector3 _lastMousePosition;

        public RuntimeInputHandler(IGameState gameState)
        {
            _gameState = gameState;
        }

        public void StoreControlPresenter(IControlsPresenter pres)
        {
            _controlsPresenter = pres;
        }

        /// <summary>
        /// Listens to the player's input; a second call replaces the first binding. The director
        /// is not needed here: selection goes through the event system.
        /// </summary>
        public void SetupBinding(IPlayerInput playerInput, IUIDirector director)
        {
            _bindings.Clear();
            // Seeded with the current position so the first frame's check does not count as
            // movement and end gamepad mode at once.
            _lastMousePosition = Input.mousePosition;
            _bindings.Add(playerInput.WhenKeyDown.Subscribe(OnKeyDown));
            // Only horizontal or vertical navigation updates turn gamepad mode on here; other
            // options act only through OnKeyDown.
            _bindings.Add(playerInput.WhenUpdate
                .Where(x => (x.Option == ControlOption.UINavigationHorizontal || x.Option == ControlOption.UINavigationVertical) && (bool)x)
                .Subscribe(x => ActivateGamepad()));
            // Polled every frame apart from playerInput, so the mouse is noticed even when no
            // input event arrives.
            _bindings.Add(Observable.EveryUpdate().Subscribe(x => CheckMouseMoved()));
        }

        private void OnKeyDown(ControlVelocity input)
        {
            // Options not listed are ignored. The menu jumps turn gamepad mode on first, so the
            // mouse is switched off before focus moves.
            switch (input.Option)
            {
                case ControlOption.UICancel:
                    CallBack();
                    break;
                case ControlOption.UISubmit:
                    Invoke(_submitAction);
                    break;
                case ControlOption.UISelect:
                    Invoke(_selectAction);
                    break;
                case ControlOption.UILeftMenu:
                    ActivateGamepad();
                    // ActivateGamepad may already have selected _firstSelected. The left object
                    // replaces it only when it is active; if not, the earlier focus stays.
                    SetLeftSelected();
                    break;
                case ControlOption.UIBottomMenu:
                    ActivateGamepad();
                    SetBottomSelected();
                    break;
                case ControlOption.UIRightMenu:
                    ActivateGamepad();
                    SetRightSelected();
                    break;
            }
        }

        private void CheckMouseMoved()
        {
            var position = Input.mousePosition;
            // Unity's Vector3 equality allows tiny differences, so very small drift does not count
            // as movement.
            if (position == _lastMousePosition)
            {
                return;
            }
            _lastMousePosition = position;
            DeactivateGamepad();
        }

        public void AssignRewiredInputModule(RewiredStandaloneInputModule module)
        {
            _inputModule = module;
            if (_inputModule != null)
            {
                // Matches the module to the current mode, since the mode may have changed before
                // the module was assigned.
                _inputModule.allowMouseInput = !_gameState.GamepadActive.Value;
            }
        }

        public void AllGamepadsUnassigned()
        {
            // With no pad left, the handler falls back to pointer mode and refreshes the controls
            // screen.
            DeactivateGamepad();
            RefreshControlsScreen();
        }

        public void CallBack()
        {
            Invoke(_backAction);
        }

        public void MapVerticalNavigation(Selectable topSelectable, Selectable bottomSelectable)
        {
            if (topSelectable != null)
            {
                // Navigation is a struct, so nav is a copy and has to be assigned back or the
                // change is lost.
                var nav = Explicit(topSelectable);
                nav.selectOnDown = bottomSelectable;
                topSelectable.navigation = nav;
            }
            if (bottomSelectable != null)
            {
                var nav = Explicit(bottomSelectable);
                // A null top still makes the bottom explicit with selectOnUp set to null, so
                // pressing up from it goes nowhere.
                nav.selectOnUp = topSelectable;
                bottomSelectable.navigation = nav;
            }
        }

        public void MapHorizontalNavigation(Selectable leftSelectable, Selectable rightSelectable)
        {
            if (leftSelectable != null)
            {
                var nav = Explicit(leftSelectable);
                nav.selectOnRight = rightSelectable;
                leftSelectable.navigation = nav;
            }
            if (rightSelectable != null)
            {
                var nav = Explicit(rightSelectable);
                nav.selectOnLeft = leftSelectable;
                rightSelectable.navigation = nav;
            }
        }

        public void MapAllVerticalNavigation(Button topButton, Slider topSlider, Dropdown topDropdown, Toggle topToggle,
            Button bottomButton, Slider bottomSlider, Dropdown bottomDropdown, Toggle bottomToggle)
        {
            // Each side uses its first non-null control in the order button, slider, dropdown,
            // toggle. For example, with no top button and a top slider, the slider links down to
            // the bottom control.
            MapVerticalNavigation(FirstOf(topButton, topSlider, topDropdown, topToggle),
                FirstOf(bottomButton, bottomSlider, bottomDropdown, bottomToggle));
        }

        /// <summary>
        /// Remembers the screen's first selectable; it takes focus now in gamepad mode, otherwise
        /// when gamepad mode starts.
        /// </summary>
        public void SetFirstSelected(GameObject gObj)
        {
            _firstSelected = gObj;
            // Also set on the event system, which uses it for its own starting selection.
            EventSystem.current.firstSelectedGameObject = gObj;
            if (_gameState.GamepadActive.Value)
            {
                Select(gObj);
            }
        }

        public void SetSelected(GameObject gObj)
        {
            Select(gObj);
        }

        /// <summary>
        /// The alert takes focus and the back action is held back while it is open; AlertBoxClosed
        /// gives both back unless something else took them meanwhile.
        /// </summary>
        public void AlertBoxSelection(GameObject gObj)
        {
            // State is saved only on the first call; while an alert is already open, a later call
            // only moves focus.
            if (!_inAlertBox)
            {
                _inAlertBox = true;
                _beforeAlertSelected = EventSystem.current.currentSelectedGameObject;
                _beforeAlertBack = _backAction;
                // With no back action, cancel does nothing while the alert is open.
                _backAction = null;
            }
            SetFirstSelected(gObj);
        }

        public void AlertBoxClosed()
        {
            if (!_inAlertBox)
            {
                return;
            }
            _inAlertBox = false;
            // A back action set while the alert was open wins over the saved one.
            if (_backAction == null)
            {
                _backAction = _beforeAlertBack;
            }
            var current = EventSystem.current.currentSelectedGameObject;
            // Focus is left alone if an active object still has it. Otherwise it goes back to the
            // earlier selection if that is still active, or else to null, which also clears the
            // first selected.
            if (current == null || !current.activeInHierarchy)
            {
                SetFirstSelected(IsUsable(_beforeAlertSelected) ? _beforeAlertSelected : null);
            }
            _beforeAlertSelected = null;
            _beforeAlertBack = null;
        }

        public void SetLeftSelected()
        {
            SelectIfUsable(_leftObj);
        }

        public void SetBottomSelected()
        {
            SelectIfUsable(_bottomObj);
        }

        public void SetRightSelected()
        {
            SelectIfUsable(_rightObj);
        }

        public void SetLeftObj(GameObject gObj)
        {
            _leftObj = gObj;
        }

        public void SetBottomObj(GameObject gObj)
        {
            _bottomObj = gObj;
        }

        public void SetRightObj(GameObject gObj)
        {
            _rightObj = gObj;
        }

        public void SetBackAction(Action back)
        {
            _backAction = back;
        }

        public Action ReturnBackAction()
        {
            return _backAction;
        }

        public void SetSubmitAction(Action submit)
        {
            _submitAction = submit;
        }

        public void ClearBackAction()
        {
            _backAction = null;
        }

        public void ClearSubmitAction()
        {
            _submitAction = null;
        }

        public void DeselectObjects()
        {
            Select(null);
        }

        public void SetSelectAction(Action select)
        {
            _selectAction = select;
        }

        /// <summary>
        /// Takes focus off the footer (the bottom object's row) when a footer button has it.
        /// </summary>
        public void ClearFooterSelection()
        {
            var current = EventSystem.current.currentSelectedGameObject;
            if (current == null || _bottomObj == null)
            {
                return;
            }
            // The footer is the bottom object's parent, or the object itself when it has no
            // parent. IsChildOf also counts the transform itself.
            var footer = _bottomObj.transform.parent != null ? _bottomObj.transform.parent : _bottomObj.transform;
            if (current.transform.IsChildOf(footer))
            {
                Select(null);
            }
        }

        /// <summary>
        /// Pointer mode: the selection is kept as the one to restore and cleared from the screen.
        /// </summary>
        public void DeactivateGamepad()
        {
            // Already in pointer mode, so nothing happens and the saved restore target is kept on
            // every later mouse move.
            if (!_gameState.GamepadActive.Value)
            {
                return;
            }
            var current = EventSystem.current.currentSelectedGameObject;
            if (current != null)
            {
                // A null selection does not overwrite an earlier restore target.
                _firstSelected = current;
            }
            _gameState.GamepadActive.Value = false;
            if (_inputModule != null)
            {
                _inputModule.allowMouseInput = true;
            }
            Select(null);
        }

        public void ActivateGamepad()
        {
            // The flag, the module and the controls refresh change only on the switch into gamepad
            // mode. The focus recovery below runs on every call, so any navigation input restores
            // lost focus.
            if (!_gameState.GamepadActive.Value)
            {
                _gameState.GamepadActive.Value = true;
                if (_inputModule != null)
                {
                    _inputModule.allowMouseInput = false;
                }
                RefreshControlsScreen();
            }
            var current = EventSystem.current.currentSelectedGameObject;
            // For example, if the focused button was hidden, current is inactive and
            // _firstSelected takes focus again when it is active.
            if ((current == null || !current.activeInHierarchy) && IsUsable(_firstSelected))
            {
                Select(_firstSelected);
            }
        }

        private void RefreshControlsScreen()
        {
            // The cast uses Unity's object comparison, so a destroyed presenter counts as null,
            // which a plain null check on the interface would not catch.
            if (_controlsPresenter as Object != null)
            {
                _controlsPresenter.StoreControllers();
            }
        }

        private void SelectIfUsable(GameObject gObj)
        {
            if (IsUsable(gObj))
            {
                SetFirstSelected(gObj);
            }
        }

        private static bool IsUsable(GameObject gObj)
        {
            return gObj != null && gObj.activeInHierarchy;
        }

        private static void Select(GameObject gObj)
        {
            EventSystem.current.SetSelectedGameObject(gObj);
        }

        private static void Invoke(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Keeps the existing links and only switches the mode, so the callers set just one
        /// direction each.
        /// </summary>
        private static Navigation Explicit(Selectable selectable)
        {
            var nav = selectable.navigation;
            nav.mode = Navigation.Mode.Explicit;
            return nav;
        }

        private static Selectable FirstOf(params Selectable[] selectables)
        {
            foreach (var selectable in selectables)
            {
                if (selectable != null)
                {
                    return selectable;
                }
            }
            return null;
        }
    }
}
