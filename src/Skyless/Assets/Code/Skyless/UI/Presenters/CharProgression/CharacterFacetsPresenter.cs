/*
 * Drives one facet slot in the character progression panel, which is set up in one of two ways.
 * The level overload shows an empty slot numbered with its level. That slot is dimmed, disabled
 * and taken out of navigation when it is not available, or given a prompt tooltip when it is. The
 * PossessionPresentation overload shows a chosen facet's icon, with its level description and
 * description as the tooltip. HasHover records whether the slot shows a tooltip, and it can also
 * be overwritten through the interface.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class CharacterFacetsPresenter : Presenter, ICharacterFacetsPresenter
    {
        public HyperText Level;
        public CanvasGroup FacetCG;
        public Image Icon;
        public GameObject IconObj;
        public GameObject BackgroundObj;
        public Button Button;

        private bool _hasHover;

        bool ICharacterFacetsPresenter.HasHover
        {
            get { return _hasHover; }
            set
            {
                _hasHover = value;
            }
        }

        Button ICharacterFacetsPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        public void Init(int level, bool available)
        {
            _hasHover = available;
            
            Level.text = level.ToString();
            IconObj.SetActive(false);

            if (!available)
            {
                // Quarter opacity marks the slot as locked, and navigation mode None is set as
                // well as interactable false so gamepad movement skips the slot entirely.
                FacetCG.alpha = 0.25f;
                Button.interactable = false;
                // Navigation is a struct, so it is copied, changed and assigned back; assigning
                // Button.navigation.mode directly would not compile.
                var navigation = Button.navigation;
                navigation.mode = Navigation.Mode.None;
                Button.navigation = navigation;
            }
            else
            {
                Tooltip.Bind(this.gameObject, "Choose a Facet");
            }
        }

        public void Init(PossessionPresentation presentation)
        {
            _hasHover = true;
            BackgroundObj.SetActive(false);
            Icon.sprite = presentation.ImageName.GetIcon(IconSize.Normal);
            
            // The tooltip is bound to the button's object here, but to the slot's own object in
            // the level overload.
            Tooltip.Bind(Button.gameObject, presentation.LevelDescription, presentation.Description);
        }


        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/FacetSlot";
    }
}
