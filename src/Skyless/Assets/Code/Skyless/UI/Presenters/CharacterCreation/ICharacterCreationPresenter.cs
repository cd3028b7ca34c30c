using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    /// <summary>
    /// The character creation frame: the stage area the steps are shown in, the shared panel text,
    /// the summary of the choices made so far and the random, next and back buttons.
    /// </summary>
    public interface ICharacterCreationPresenter : IPresenter
    {
        HyperText PanelDescription { get; }
        RectTransform StageContainer { get; }
        Button RandomButton { get; }
        Button NextButton { get; }
        Button BackButton { get; }
        ICharacterChoicePresenter OriginChoice { get; set; }
        ICharacterChoicePresenter AffiliationChoice { get; set; }
        ICharacterChoicePresenter AmbitionChoice { get; set; }
        void Initialise(string title);
        void ToggleHeaders(bool show);
        /// <summary>
        /// The icon for a choice, found by the choice's name.
        /// </summary>
        Sprite ReturnIcon(string name);
    }
}
