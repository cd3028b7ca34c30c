/*
 * Helpers for the ControlOption enum: casting an int to it, testing whether a value is Horizontal
 * or Vertical, and listing every defined value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
    public static class ControlOptionExtensions
    {
        /// <summary>
        /// A plain cast with no range check, so an int that matches no named member still yields a
        /// ControlOption.
        /// </summary>
        public static ControlOption ToOption(this int optionInt) => (ControlOption) optionInt;

        public static bool IsAxis(this ControlOption controlOption) => new[]
        {
            ControlOption.Horizontal,
            ControlOption.Vertical,
        }.Contains(controlOption);

        public static IEnumerable<ControlOption> AsEnumerable() => (IEnumerable<ControlOption>) Enum.GetValues(typeof(ControlOption));
    }
}
