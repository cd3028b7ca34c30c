/*
 * Interaction prompt contract. Content can be shown with or without requirement possessions, and
 * the prompt can be hidden. Its UI object can be shown or hidden, and it can be initialised and
 * locked.
 */
using System.Collections.Generic;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IInteractionPrompt
    {
        void Show(string content);
        /// <summary>
        /// This overload adds a list of PossessionPresentation requirements to the prompt text.
        /// </summary>
        void Show(string content, List<PossessionPresentation> requirementPresentations);
        void Hide();
        void HideInteractionPromptUIObject();
        void ShowInteractionPromptUIObject();
        void Init();
        void SetLocked(bool locked);
    }
}
