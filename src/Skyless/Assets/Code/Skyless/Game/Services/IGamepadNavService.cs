/*
 * Builds and updates gamepad button hints inside a UI container: which directions and buttons
 * appear, their text, and whether select, back, info and quantity are shown.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IGamepadNavService
	{
		/// <summary>
		/// jettison and titleScreen are optional and default to false; the other six flags must be
		/// given.
		/// </summary>
		void CreateGamepadNavInfo( UnityEngine.Transform container, bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison = false, bool titleScreen = false);
		void CreateDpadNavInfo( UnityEngine.RectTransform container );
		void DestroyDpadNavInfo();
		void SetSelectText( string text );
		void SetMoreInfoText( string text );
		void SetBackText( string text );
		void DisableSelectButton();
		void DisableBackButton();
		void SetInfoButtonVisibility( bool visible );
	    void ToggleQuantity(bool visible);
	}
}
