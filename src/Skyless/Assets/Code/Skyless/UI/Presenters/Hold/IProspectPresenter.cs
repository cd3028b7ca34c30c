/*
 * Marker contract for a prospect presenter; it adds nothing to IPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IProspectPresenter : IPresenter
    {
    }
}
