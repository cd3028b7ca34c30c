using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The row of gamepad hints under a panel; Init says which hints the panel needs.
    /// </summary>
    public interface IGamepadNavInfoPresenter : IPresenter
    {
        GameObject SelectObj { get; }
        GameObject BackObj { get; }
        GameObject InfoObj { get; }
        HyperText SelectText { get; }
        HyperText MoreInfoText { get; }
        HyperText BackText { get; }
        void Init(bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison = false, bool titleScreen = false);
        void ToggleQuantity(bool visible);
        /// <summary>
        /// Lays the visible hints out again after some were shown or hidden.
        /// </summary>
        void ReadyToAdjust();
    }
}
