using System;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    /// <summary>
    /// Puts the player's own bindings into texts that name controls as tokens, e.g. "[Fire1]".
    /// </summary>
    public static class InputHelper
    {
        public const string GamepadSuffix = " button";

        /// <summary>
        /// Each "[ControlOption]" token becomes the name of the key (or, on a gamepad, the button)
        /// bound to it.
        /// </summary>
        public static string ReplaceInputTokens(string text, IPlayerInput playerInput, bool gamepadActive)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            foreach (ControlOption option in Enum.GetValues(typeof(ControlOption)))
            {
                var token = "[" + option + "]";
                if (text.Contains(token))
                    text = text.Replace(token, playerInput.ReturnReadableKeyname(option) + (gamepadActive ? GamepadSuffix : string.Empty));
            }
            return text;
        }
    }
}
