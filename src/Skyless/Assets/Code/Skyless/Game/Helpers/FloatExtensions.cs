using System;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    public static class FloatExtensions
    {
        /// <summary>
        /// Cuts the value to the given number of decimals without rounding: 1.239 to 2 gives 1.23.
        /// Goes through decimal so that 1.31f stays 1.31 rather than 1.30.
        /// </summary>
        public static float Truncate(this float value, int decimals)
        {
            var factor = (decimal)Math.Pow(10, decimals);
            return (float)(Math.Truncate((decimal)value * factor) / factor);
        }
    }
}
