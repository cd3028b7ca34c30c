/*
 * Hold panel controller contract: toggling, an open-state query, redrawing when open, and listing
 * unslotted IEquipment.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IHoldController : IController
    {
        void Toggle();
        bool IsOpen();
        void RedrawHoldIfOpen();
        IList<IEquipment> ReturnUnslottedEquipment();
    }
}
