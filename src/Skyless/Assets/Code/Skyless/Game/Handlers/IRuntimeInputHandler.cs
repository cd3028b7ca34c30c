/*
 * UI input contract. It stores a controls presenter, binds IPlayerInput to an IUIDirector, and
 * holds the Rewired UI input module. It also manages which Selectable or GameObject has focus and
 * how navigation links controls vertically and horizontally. Back, submit and select callbacks can
 * be set, and back and submit can also be cleared. Gamepad use can be switched on and off.
 */
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI;
using Rewired.Integration.UnityUI;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine.UI;
using UnityEngine;
using System;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    public interface IRuntimeInputHandler
    {
        void StoreControlPresenter( IControlsPresenter pres );
        void SetupBinding( IPlayerInput playerInput, IUIDirector director );
        void AssignRewiredInputModule( RewiredStandaloneInputModule module );
        void AllGamepadsUnassigned();
        void CallBack();

        void MapVerticalNavigation( Selectable topSelectable, Selectable bottomSelectable );
        void MapHorizontalNavigation( Selectable leftSelectable, Selectable rightSelectable );
        /// <summary>
        /// Takes the top and bottom ends as four typed controls each, instead of the single
        /// Selectable that MapVerticalNavigation takes.
        /// </summary>
        void MapAllVerticalNavigation( Button topButton, Slider topSlider, Dropdown topDropdown, Toggle topToggle, Button bottomButton, Slider bottomSlider, Dropdown bottomDropdown, Toggle bottomToggle );
        void SetFirstSelected( GameObject gObj );
        void SetSelected( GameObject gObj );
        void AlertBoxSelection( GameObject gObj );
        void AlertBoxClosed();
        void SetLeftSelected();
        void SetBottomSelected();
        void SetRightSelected();
        void SetLeftObj( GameObject gObj );
        void SetBottomObj( GameObject gObj );
        void SetRightObj( GameObject gObj );
        void SetBackAction( Action back );

        /// <summary>
        /// This is the only getter among the action members; there is no matching getter for submit
        /// or select.
        /// </summary>
        Action ReturnBackAction();
        void SetSubmitAction( Action submit );
        void ClearBackAction();
        void ClearSubmitAction();
        void DeselectObjects();
	    /// <summary>
	    /// Unlike back and submit, select has no Clear method in this interface.
	    /// </summary>
	    void SetSelectAction( Action select );
        void ClearFooterSelection();
        void DeactivateGamepad();
        void ActivateGamepad();
    }
}
