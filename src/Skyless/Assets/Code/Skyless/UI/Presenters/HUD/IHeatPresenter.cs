/*
 * Contract for the HUD heat gauge: current and maximum heat, overheated and cooled states, and
 * showing or hiding the gauge.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IHeatPresenter : IPresenter
    {
        int Heat { get; set; }
        int MaxHeat { get; set; }
        void Init();
        void Overheated();
        void Cooled();
        void HideHeatUiObject();
        void ShowHeatUiObject();
    }
}
