using Skyless.Assets.Code.Skyless.UI.BaseClasses;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The play-test controller that InitGame and PlaytestService are handed; they call nothing of it.
    /// </summary>
    public class DebugController : Controller, IDebugController
    {
    }
}
