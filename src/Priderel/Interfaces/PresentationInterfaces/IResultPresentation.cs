namespace Priderel.Interfaces.PresentationInterfaces
{
    /// <summary>
    /// What the UI is given for one result message.
    /// </summary>
    public interface IResultPresentation
    {
        string Message { get; }
        bool IsQualityMessage { get; }
    }
}
