/*
 * Turns an integer percent into a fraction, so 25 becomes 0.25.
 */
namespace Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods
{
    public static class Numeric
    {
        public static float ToPercent(this int percent)
        {
            return percent / 100f;
        }
    }
}
