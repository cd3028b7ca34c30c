namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    /// <summary>
    /// Stamps log messages with the in-game date (the character's Date quality).
    /// </summary>
    public static class MessageHelper
    {
        public static string WithDate(string message, int date)
        {
            return "Day " + date + ": " + message;
        }
    }
}
