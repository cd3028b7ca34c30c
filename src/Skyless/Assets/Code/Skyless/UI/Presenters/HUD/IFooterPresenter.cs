/*
 * Contract for the HUD footer. It exposes an XP slider, the footer buttons and an engine problems
 * animator, and can hide or show the footer and set up its tooltips.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IFooterPresenter : IPresenter
    {
        Slider XPBar { get; }
        Button HoldButton { get; }
        Button PossessionsButton { get; }
        Button ProfileButton { get; }
        Button JournalButton { get; }
        Button ScoutButton { get; }
        Button ChartButton { get; }
        Button OfficersButton { get; }
        Button MenuButton { get; }
        Animator EngineProblemsAnimator { get; set; }
        void HideFooterUIObject();
        void ShowFooterUIObject();
        void SetupTooltips();
    }
}
