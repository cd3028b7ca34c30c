/*
 * Declares the root UI director. It exposes the RectTransform layers for world, HUD, port index,
 * notifications, footer, creation, title screen, interaction, chart, modal, tooltip and the two
 * panels. Presenters are placed into the primary or secondary panel by PanelOrder, and panels are
 * cleared the same way. The director also handles UI and font scaling, fades with midpoint
 * callbacks, interaction locking across panels, and the select sound.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI
{
    public interface IUIDirector
    {
        Transform Trans { get; }
         RectTransform World { get; }
         RectTransform HUD { get; }
         RectTransform PortIndex { get; }
         RectTransform Notifications { get; }
         RectTransform Footer { get; }
         RectTransform Creation { get; }
         RectTransform TitleScreen { get; }
         RectTransform Interaction { get; }
         RectTransform Chart { get; }
         RectTransform Modal { get; }
         RectTransform Tooltip { get; }
         RectTransform PrimaryPanel { get; }
         RectTransform SecondaryPanel { get; }
         KeyValuePair<PanelOrder, RectTransform> GetCorrectPanel();
         void ClearPanel(PanelOrder panel);
         /// <summary>
         /// The overload adds keepSecondary, so clearing one panel can leave the secondary one in
         /// place.
         /// </summary>
         void ClearPanel(PanelOrder panel, bool keepSecondary);
         void SetPanel(IPanelPresenter presenter, PanelOrder order);
         /// <summary>
         /// Sets the primary and secondary presenters in one call, with isMinor as an extra flag.
         /// </summary>
         void SetPanels(IPanelPresenter primary, IPanelPresenter secondary, bool isMinor);
         void ToggleInteractionOnAllPanels(bool disable);
         bool PanelsEmpty();
         void SetUIScale(float value);
         void SetFontScale(float value);
         void Crossfade(float duration, System.Action midpointCallback);
         /// <summary>
         /// Only FadeToBlack makes its midpoint callback optional, defaulting to null; Crossfade
         /// and FadeDown require one.
         /// </summary>
         void FadeToBlack(float duration, System.Action midpointCallback = null);
         void FadeDown(float duration, System.Action midpointCallback);
         /// <summary>
         /// Takes a default Action and returns the Action used as the secondary panel's back
         /// action.
         /// </summary>
         System.Action ReturnSecondaryBackAction(System.Action defaultMethod);
         void PlaySelectSound();
    }
    
    /// <summary>
    /// Primary is 0 and Secondary is 1. The type is used by panel presenters' CurrentLocation and
    /// by ClearPanel and SetPanel.
    /// </summary>
    public enum PanelOrder
    {
        Primary,
        Secondary
    }
}
