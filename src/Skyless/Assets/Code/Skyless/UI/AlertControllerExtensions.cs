using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI
{
    /// <summary>
    /// The two-button alert without a fade choice fades in, as opposed to WithTwoButtonsNoFade.
    /// </summary>
    public static class AlertControllerExtensions
    {
        public static void WithTwoButtons(this IAlertController alerter, string title, string message,
            string buttonMessage, Action buttonAction, string closeButton)
        {
            alerter.WithTwoButtons(title, message, buttonMessage, buttonAction, closeButton, true);
        }
    }
}
