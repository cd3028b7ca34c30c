using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    /// <summary>
    /// The arrangement a creation view's prefab gives its parts: the origin list scrolls its
    /// viewport content, and a choice card's icon and texts sit on the card's button.
    /// </summary>
    public class CreationViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var making = GetComponent<CaptainsMakingPresenter>();
            if (making != null)
            {
                making.ViewportContent.SetParent(making.ScrollRect.transform, false);
                making.ScrollRect.content = (RectTransform)making.ViewportContent;
            }

            var choice = GetComponent<CharacterChoicePresenter>();
            if (choice != null)
            {
                var parts = new Component[] { choice.Icon, choice.Subtitle, choice.Historytitle, choice.Subdescription, choice.Subhelptext };
                foreach (var part in parts)
                {
                    part.transform.SetParent(choice.Button.transform, false);
                }
            }
        }
    }
}
