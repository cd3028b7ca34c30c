using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI
{
    /// <summary>
    /// The short forms of the director's panel calls the controllers use.
    /// </summary>
    public static class UIDirectorExtensions
    {
        /// <summary>
        /// A panel on its own: it takes the primary slot, pushing any current primary to the secondary one.
        /// </summary>
        public static void SetPanels(this IUIDirector director, IPanelPresenter primary)
        {
            director.SetPanels(primary, null, true);
        }

        /// <summary>
        /// A panel with a full (not minor) secondary panel beside it.
        /// </summary>
        public static void SetPanels(this IUIDirector director, IPanelPresenter primary, IPanelPresenter secondary)
        {
            director.SetPanels(primary, secondary, false);
        }
    }
}
