/*
 * Shared crossfade durations, kept in mutable static fields that any code can reassign.
 */
namespace Skyless.Assets.Code.Skyless.UI.Constants
{
    public static class FadeTimes
    {
        public static float Slow = 2f;
        public static float Medium = 1f;
        public static float Fast = 0.5f;
    }
}
