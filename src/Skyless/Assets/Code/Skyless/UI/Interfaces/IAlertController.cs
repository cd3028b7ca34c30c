/*
 * Alert dialog contract: a basic title and message, or a variant with an action button and a close
 * button.
 */
using System;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IAlertController : IController
    {
        void Basic(string title, string message);
        void WithTwoButtons(string title, string message, string buttonMessage, Action buttonAction, string closeButton, bool withFade);
        /// <summary>
        /// Same as WithTwoButtons but without the withFade argument.
        /// </summary>
        void WithTwoButtonsNoFade(string title, string message, string buttonMessage, Action buttonAction, string closeButton);
    }
}
