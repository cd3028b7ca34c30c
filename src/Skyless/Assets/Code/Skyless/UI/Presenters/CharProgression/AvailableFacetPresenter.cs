/*
 * Fills one selectable card for a facet branch that can still be chosen. Init sets the card's icon
 * and name from a BranchPresentation and shows up to three small icons, hiding any icon whose name
 * is null or empty. While the card is active, Update records each frame whether the EventSystem's
 * current selection is this card or its button. OnScreenCheck records whether the card lies inside
 * the screen width, but only when something outside calls it. Both flags are read back only
 * through the explicit IAvailableFacetPresenter members, which the progression panel polls to page
 * its list for gamepad users.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.EventSystems;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class AvailableFacetPresenter : Presenter, IAvailableFacetPresenter
    {
        public Image Icon;
        public HyperText Name;
        public Image Primary;
        public Image Secondary;
        public Image Tertiary;

        public Button Button;

        private bool _currentlySelected;

        private bool _currentlyOnScreen;

        HyperText IAvailableFacetPresenter.Name => Name;
        bool IAvailableFacetPresenter.CurrentlySelected => _currentlySelected;

        bool IAvailableFacetPresenter.OnScreen => _currentlyOnScreen;

        Button IAvailableFacetPresenter.Button { get { return Button; }
            set
            {
                Button = value;
            }
        }

        /// <summary>
        /// Evaluated on every access, so a subscriber gets the clicks of whichever Button is
        /// assigned at that moment, including one set through the interface setter.
        /// </summary>
        public IObservable<Unit> ViewFacet => Button.OnClickAsObservable();

        public void Init(BranchPresentation branchPresentation, string primaryIcon, string secondaryIcon, string thirdIcon, IWellKnownSpriteProvider spriteProvider)
        {
            Icon.sprite = branchPresentation.Image.GetIcon(IconSize.Normal);
            Name.text = branchPresentation.Name;

            // A null or empty name hides the slot's GameObject instead of looking up a sprite; the
            // second and third slots below follow the same rule, and this method never sets a
            // hidden slot active again.
            if (string.IsNullOrEmpty(primaryIcon))
            {
                Primary.gameObject.SetActive(false);
            }
            else
            {
                Primary.sprite = spriteProvider.GetByName(primaryIcon);
            }

            if (string.IsNullOrEmpty(secondaryIcon))
            {
                Secondary.gameObject.SetActive(false);
            }
            else
            {
                Secondary.sprite = spriteProvider.GetByName(secondaryIcon);
            }

            if (string.IsNullOrEmpty(thirdIcon))
            {
                Tertiary.gameObject.SetActive(false);
            }
            else
            {
                Tertiary.sprite = spriteProvider.GetByName(thirdIcon);
            }
        }

        private void Update()
        {
            var selected = EventSystem.current.currentSelectedGameObject;

            // Selection can land on either the button or the card's own GameObject, so both count
            // as selected.
            if (selected == Button.gameObject || selected == gameObject)
            {
                _currentlySelected = true;
            }
            else
            { 
                _currentlySelected = false;
            }

        }

        public void OnScreenCheck()
        {
            // Compares the transform's world x with the pixel width of the screen, so a pivot
            // exactly at 0 or exactly at Screen.width counts as off screen.
            _currentlyOnScreen = transform.position.x < Screen.width && transform.position.x > 0;
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/AvailableFacet";

        
    }
}
