/*
 * Footer contract: show, hide and soft-hide the footer. It also adds to or sets the chart
 * notification number, and shows progression after legacy.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IFooterController : IController
    {
        void DisplayFooter();
        void ChartNotificationAdd(int number);
        void ChartNotificationSet(int number);
        void HideFooterObject();
        void SoftHideFooter();
        void ShowFooterObject();
        void DisplayProgressionAfterLegacy();
    }
}
