using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The arrangement the interaction prompt's prefab gives its parts: the text, the requirements
    /// and the lock sit in the prompt, so hiding the prompt hides them.
    /// </summary>
    public class InteractionPromptViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var prompt = GetComponent<InteractionPromptPresenter>();
            if (prompt == null)
            {
                return;
            }
            prompt.Content.transform.SetParent(prompt.Prompt.transform, false);
            prompt.Requirements.SetParent(prompt.Prompt.transform, false);
            prompt.LockedIcon.transform.SetParent(prompt.Prompt.transform, false);
        }
    }
}
