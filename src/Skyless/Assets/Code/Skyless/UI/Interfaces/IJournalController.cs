/*
 * Journal contract: toggle the journal and redraw it when open.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IJournalController : IController
    {
        void Toggle();
        void RedrawJournalIfOpen();
    }
}
