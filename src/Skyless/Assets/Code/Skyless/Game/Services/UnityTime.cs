/*
 * Returns UnityEngine.Time's frame, fixed-step and unscaled frame durations, read afresh on each
 * call; the unscaled one ignores Time.timeScale.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// The engine's frame timings.
    /// </summary>
    public class UnityTime : IUnityTime
    {
        public float DeltaTime()
        {
            return UnityEngine.Time.deltaTime;
        }

        public float FixedDeltaTime()
        {
            return UnityEngine.Time.fixedDeltaTime;
        }

        public float UnscaledDeltaTime()
        {
            return UnityEngine.Time.unscaledDeltaTime;
        }
    }
}
