/*
 * Profile panel contract: toggle it and redraw it when open.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IProfileController : IController
    {
        void Toggle();
        void RedrawProfileIfOpen();
    }
}
