/*
 * Displays the index for a PortBehaviour and disposes its presenter.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IIndexController : IController
    {
        void DisplayIndex(PortBehaviour port);
        void DisposePresenter();
    }
}
