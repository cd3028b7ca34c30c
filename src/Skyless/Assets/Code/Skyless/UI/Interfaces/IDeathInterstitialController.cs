/*
 * Death interstitial controller exposing one creation-scene call.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IDeathInterstitialController : IController
    {
        void CreationScene();
    }
}
