/*
 * Interaction prompt view. The prompt, its lock icon and, via Show, its requirements area can be
 * switched separately from the whole object. Hide only turns off the prompt part, while the
 * UIObject methods switch the entire view.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class InteractionPromptPresenter : Presenter, IInteractionPromptPresenter
    {
        public GameObject Prompt;
        public HyperText Content;
        public RectTransform Requirements;
        public GameObject LockedIcon;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/InteractionPrompt";

        private void Awake()
        {
            // Both start off, so nothing shows until Show or SetLocked is called.
            Prompt.SetActive(false);
            LockedIcon.SetActive(false);
        }

        public void Show(string content, bool hasRequirements)
        {
            Content.text = content;
            // Without requirements the requirements area is hidden, so leftover entries under
            // RequirementRoot are not shown.
            Requirements.gameObject.SetActive(hasRequirements);
            Prompt.SetActive(true);
        }

        public void Hide()
        {
            Prompt.SetActive(false);
        }

        public void HideInteractionUIObject()
        {
            // This hides the whole view, not just the prompt; the prompt's own state is kept for
            // when ShowInteractionUIObject runs.
            gameObject.SetActive(false);
        }

        public void ShowInteractionUIObject()
        {
            gameObject.SetActive(true);
        }

        public Transform RequirementRoot()
        {
            return Requirements;
        }

        public void SetLocked(bool locked)
        {
            // The lock icon is switched on its own; Show and Hide do not change it.
            LockedIcon.SetActive(locked);
        }
    }
}
