/*
 * Docks the player at a PortBehaviour and undocks, each with a major flag, and tracks warp
 * availability and locomotive changes.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IDockingService
    {
        void DockPlayer( PortBehaviour dock, bool major );
        void UndockPlayer( bool major );

        void SetPortAvailableForWarp();
        bool ChangingLocomotives();
        void FinishedChangingLocomotives();
    }
}
