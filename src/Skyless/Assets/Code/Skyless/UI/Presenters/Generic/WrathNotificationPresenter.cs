using Skyless.Assets.Code.Skyless.UI.BaseClasses;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The crescent shown on the HUD while the wrath of the sky is upon the ship.
    /// </summary>
    public class WrathNotificationPresenter : Presenter
    {
        public override string PrefabPath => "Prefabs/UI/Views/HUD/wrath crescent";
    }
}
