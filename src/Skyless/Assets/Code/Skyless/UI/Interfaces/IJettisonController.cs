/*
 * Opens jettison with hold and occupied-hold counts, and closes it for engine problems.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IJettisonController : IController
    {
        void OpenJettison(int hold, int occupiedHold);
        void CloseForEngineProblems();
    }
}
