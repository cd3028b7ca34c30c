/*
 * HUD contract: display, hide and show the HUD object, and refresh for enhancements.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IHUDController : IController
    {
        void DisplayHUD();
        void HideHUDUiObject();
        void ShowHUDUiObject();
        void UpdateForEnhancements();
    }
}
