using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The artwork beside a shop, bank, bazaar or shipyard panel: a background and a picture over it.
    /// </summary>
    public interface IArtPanelPresenter : IPanelPresenter
    {
        void SetBackground(Sprite background);
        void SetImages(Sprite background, Sprite foreground);
    }
}
