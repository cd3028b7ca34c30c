/*
 * Forwards each message unchanged to UnityEngine.Debug at the matching level: plain log, error or
 * warning.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities.Logging
{
    /// <summary>
    /// Logs through the engine's debug log.
    /// </summary>
    public class Logger : ILogger
    {
        public void Log(string message)
        {
            Debug.Log(message);
        }

        public void LogError(string message)
        {
            Debug.LogError(message);
        }

        public void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
