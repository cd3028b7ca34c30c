/*
 * Shows a titled message for a list of Slots, with a callback that takes a List<Slot>.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IEquipmentMessageController : IController
    {
        void Basic(string title, string message, Action<List<Slot>> callBack, List<Slot> qualityList);
    }
}
