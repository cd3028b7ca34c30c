/*
 * Marker contract for the HUD dock button, adding no members to IPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IDockButtonPresenter : IPresenter
    {
    }
}
