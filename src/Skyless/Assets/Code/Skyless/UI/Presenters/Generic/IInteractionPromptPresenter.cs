using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The prompt shown when the ship can interact with something, with the requirements to meet.
    /// </summary>
    public interface IInteractionPromptPresenter : IPresenter
    {
        void Show(string content, bool hasRequirements);
        void Hide();
        void HideInteractionUIObject();
        void ShowInteractionUIObject();
        Transform RequirementRoot();
        void SetLocked(bool locked);
    }
}
