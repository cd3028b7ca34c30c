using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    /// <summary>
    /// The arrangement a creation view's prefab gives its parts: the origin list scrolls its
    /// viewport content, and a choice card's icon and texts sit on the card's button. The face view
    /// wires the name field and the title cycler to the name preview.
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

            var face = GetComponent<CharacterFacePresenter>();
            if (face != null)
            {
                face.InputField.onEndEdit.AddListener(x => face.UpdateName());
            }
        }

        /// <summary>
        /// After the face's Init, which gives the title cycler's arrows and the random name button their
        /// listeners (the arrows' own are cleared first).
        /// </summary>
        private void Start()
        {
            var face = GetComponent<CharacterFacePresenter>();
            if (face != null)
            {
                face.TitleCycler.LeftArrow.onClick.AddListener(face.UpdateName);
                face.TitleCycler.RightArrow.onClick.AddListener(face.UpdateName);
                face.RandomButton.onClick.AddListener(face.UpdateName);
            }
        }
    }
}
