/*
 * Input actions with explicit ids. Source order is not numeric order. A member without a value
 * takes the previous member's value plus one, so Vertical is 1 and LateralThrustLeft is 11. No two
 * members share an id.
 */
namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
	public enum ControlOption
	{
		Horizontal = 0,
		Vertical,
		LateralThrustRight = 10,
		LateralThrustLeft,
		Cruise = 16,
		Chart = 2,
		Scout = 3,
		Pause = 5,
		Fire1 = 7,
		Fire2 = 8,
		Debug = 13,
		Interact = 17,
		UINavigationHorizontal = 18,
		UINavigationVertical = 19,
		UISelect = 20,
		UICancel = 21,
		UILeftMenu = 22,
		UIRightMenu = 23,
		UIBottomMenu = 24,
		UIHideInfo = 25,
		UISubmit = 26,
		UITabRight = 27,
		UITabLeft = 28,
		LightToggle = 30,
		HoldToggle = 31,
		PossessionsToggle = 32,
		ProfileToggle = 33,
		JournalToggle = 34,
		OfficersToggle = 35
	}
}
