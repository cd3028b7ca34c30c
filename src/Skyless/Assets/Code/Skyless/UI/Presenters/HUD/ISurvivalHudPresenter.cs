/*
 * Contract for the survival HUD: hold capacity and occupancy, fuel and supplies as percentages,
 * and an Init that takes every starting value at once, including docked state, hull, crew and
 * quarters.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface ISurvivalHudPresenter : IPresenter
    {
        int Hold { get; set; }
        int OccupiedHold { get; set; }
        void UpdateFuelPercentage(float percentage);
        void UpdateSuppliesPercentage(float percentage);
        void Init(int startingFuel, float percentageFuel, int startingSupplies, float percentageSupplies, int startingCondition, int startingTerrorValue, bool isPlayerDocked, int playerHull, int playerMaxHull, int startingCrew, int startingQuarters);
        void HideHUDUiObject();
        void ShowHUDUiObject();
    }
}
