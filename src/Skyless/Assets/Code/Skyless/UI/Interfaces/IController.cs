namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    /// <summary>
    /// Marks a UI controller: a plain class that opens and closes presenters.
    /// </summary>
    public interface IController
    {
    }
}
