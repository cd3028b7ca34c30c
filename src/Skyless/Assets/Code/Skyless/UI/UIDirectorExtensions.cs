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
        /// A panel with its own minor secondary panel (its artwork) beside it: a panel whose
        /// HasSecondary is true, whose minor secondary the director drops when it clears the panel.
        /// </summary>
        public static void SetPanels(this IUIDirector director, IPanelPresenter primary, IPanelPresenter secondary)
        {
            director.SetPanels(primary, secondary, true);
        }
    }
}
