/*
 * Possessions panel contract: toggle it and redraw it when open.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPossessionsController : IController
    {
        void Toggle();
        void RedrawPossessionsIfOpen();
    }
}
