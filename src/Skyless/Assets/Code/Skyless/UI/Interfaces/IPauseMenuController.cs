/*
 * Pause menu contract: pause call and logic, screen setup, and returning to the title screen.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPauseMenuController : IController
    {
        void PauseCalled();
        void PauseLogic();
        void InitPauseMenuScreen();
        void TitleScreen();
    }
}
