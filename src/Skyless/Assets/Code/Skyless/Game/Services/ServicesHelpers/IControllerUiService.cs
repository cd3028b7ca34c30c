namespace Skyless.Assets.Code.Skyless.Game.Services.ServicesHelpers
{
    /// <summary>
    /// The contract of ControllerUiService, as the installer binds it; nothing calls it.
    /// </summary>
    public interface IControllerUiService
    {
    }
}
