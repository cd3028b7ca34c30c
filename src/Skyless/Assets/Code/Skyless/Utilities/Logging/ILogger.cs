namespace Skyless.Assets.Code.Skyless.Utilities.Logging
{
    /// <summary>
    /// Declares logging at three levels: plain messages, warnings and errors.
    /// </summary>
    public interface ILogger
    {
        void Log(string message);

        void LogError(string message);
        void LogWarning(string message);
    }
}
