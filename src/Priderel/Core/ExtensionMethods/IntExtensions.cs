namespace Priderel.Core.ExtensionMethods
{
    public static class IntExtensions
    {
        /// <summary>
        /// Whether value lies in [min, max], both ends included.
        /// </summary>
        public static bool Between(this int value, int min, int max)
        {
            return value >= min && value <= max;
        }
    }
}
