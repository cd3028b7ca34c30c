/*
 * Exposes the character creation frame's prefab references to controllers through
 * ICharacterCreationPresenter, and adds little logic of its own. Initialise sets the title once,
 * ToggleHeaders shows or hides the header block, and ReturnIcon maps a choice name to a sprite.
 * The three choice summaries are only stored here; other code sets and reads them.
 */
using System;
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    /// <summary>
    /// The frame the character creation stages are shown in.
    /// </summary>
    public class CharacterCreationPresenter : Presenter, ICharacterCreationPresenter
    {
        public HyperText PanelTitle;
        public HyperText PanelDescription;
        public GameObject Headers;
        public RectTransform StageContainer;
        public Button RandomButton;
        public Button NextButton;
        public Button BackButton;
        public Sprite DefaultIcon;
        /// <summary>
        /// Starts as an empty array, so a lookup with nothing assigned still runs and falls back to
        /// DefaultIcon.
        /// </summary>
        public Sprite[] ChoiceIcons = new Sprite[0];

        /// <summary>
        /// These explicit members hand the serialized fields to callers that hold only the
        /// interface; PanelTitle and Headers stay off it and are reached only through Initialise
        /// and ToggleHeaders.
        /// </summary>
        HyperText ICharacterCreationPresenter.PanelDescription => PanelDescription;
        RectTransform ICharacterCreationPresenter.StageContainer => StageContainer;
        Button ICharacterCreationPresenter.RandomButton => RandomButton;
        Button ICharacterCreationPresenter.NextButton => NextButton;
        Button ICharacterCreationPresenter.BackButton => BackButton;

        public ICharacterChoicePresenter OriginChoice { get; set; }
        public ICharacterChoicePresenter AffiliationChoice { get; set; }
        public ICharacterChoicePresenter AmbitionChoice { get; set; }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterCreation";

        /// <summary>
        /// Clears any earlier description and hides the headers, so a reused frame starts with only
        /// its new title.
        /// </summary>
        public void Initialise(string title)
        {
            PanelTitle.text = title;
            PanelDescription.text = string.Empty;
            ToggleHeaders(false);
        }

        public void ToggleHeaders(bool show)
        {
            Headers.SetActive(show);
        }

        /// <summary>
        /// Icons are matched on the choice name, ignoring case; a choice without its own icon gets
        /// the default one.
        /// </summary>
        public Sprite ReturnIcon(string name)
        {
            // Null entries are skipped and the first match wins. For example, "navy" finds a
            // sprite named "Navy", while an unknown name or an empty array returns DefaultIcon.
            var icon = ChoiceIcons.FirstOrDefault(x => x != null && string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase));
            return icon != null ? icon : DefaultIcon;
        }
    }
}
