/*
 * Wraps three float frame-time readings, scaled, fixed and unscaled, behind an injectable
 * interface.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IUnityTime
    {
        float DeltaTime();
        float FixedDeltaTime();
        float UnscaledDeltaTime();
    }
}
