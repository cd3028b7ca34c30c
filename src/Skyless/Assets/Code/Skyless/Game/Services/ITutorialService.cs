/*
 * Checks and records whether a tutorial should show, keyed by tutorial id.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ITutorialService
    {
        bool ShouldDisplayTutorial(int tutorialId);
        void MarkTutorialAsRead(int tutorialId);
    }
}
