/*
 * Officers panel contract: toggle it and redraw it when open.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IOfficersController : IController
    {
        void Toggle();
        void RedrawOfficersIfOpen();
    }
}
