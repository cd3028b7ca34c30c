using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The play-test screen for setting the date by hand.
    /// </summary>
    public interface IDebugController : IController
    {
        bool IsOpen { get; }
        void Toggle();
    }
}
