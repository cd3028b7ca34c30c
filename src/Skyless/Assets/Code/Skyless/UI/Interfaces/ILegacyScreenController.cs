/*
 * Legacy screen contract; CreationScene's victory flag defaults to false while Show requires it.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ILegacyScreenController : IController
    {
        void Toggle();
        void CreationScene(bool victory = false);
        void Show(bool victory);
        void Hide();
    }
}
