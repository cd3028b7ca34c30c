/*
 * Declares a loading screen that sets its image and tip in one call and exposes a HyperText for
 * the percentage.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Candlelight.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Loading
{
    public interface IBasicLoadingScreenPresenter : IPresenter
    {
        void SetImageAndTip();

        HyperText PercentageText { get; }
    }
}
