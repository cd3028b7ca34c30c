using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The play-test controller that InitGame and PlaytestService are handed.
    /// </summary>
    public interface IDebugController : IController
    {
    }
}
