/*
 * Bazaar header presenter initialised with a header string.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public interface IBazaarHeaderPresenter : IPresenter
    {
        void Initialize(string header);
    }
}
