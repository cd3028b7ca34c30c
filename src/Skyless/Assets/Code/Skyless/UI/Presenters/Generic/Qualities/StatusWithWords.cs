/*
 * Quality entry that fills its icon, name and level words from a PossessionPresentation and binds
 * a tooltip to its button.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public class StatusWithWords : Presenter, IStatusWithWords
    {
        public Button Button;
        public Image Icon;
        public HyperText Name;
        public HyperText Words;

        Button IStatusWithWords.Button => Button;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/StatusWithWords";

        public void Setup(PossessionPresentation presentation, bool nameOnly)
        {
            // Always loads the small icon size for the presentation's image name.
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            Name.text = presentation.Name;
            // With nameOnly the words text is also cleared, not just hidden.
            Words.text = nameOnly ? string.Empty : presentation.LevelDescription;
            Words.gameObject.SetActive(!nameOnly);
            // The tooltip uses the quality's name and description, not its level words, so it
            // looks the same whatever nameOnly is.
            Tooltip.Bind(Button.gameObject, presentation.Name, presentation.Description);
        }
    }
}
