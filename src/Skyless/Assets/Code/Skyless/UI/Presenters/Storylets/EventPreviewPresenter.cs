/*
 * Builds a clickable preview card for a storylet event: icon, name, description, lock state and
 * click handler, with the icon rect resized to fit the sprite's height. A locked event gets a
 * non-interactable button, and each click plays ClickSFX as well as running the supplied action.
 * Dispose destroys the card's GameObject.
 */
using System;
using Candlelight.UI;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Colors;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class EventPreviewPresenter : Presenter, IEventPreviewPresenter
    {
        [ReadOnly]
        public int EventId;

        public Image Icon;

        public HyperText Name;
        public HyperText Description;

        /// <summary>
        /// Inverse view of Button.interactable; no separate field is kept.
        /// </summary>
        public bool IsDisabled
        {
            get { return !Button.interactable; }
            set { Button.interactable = !value; }
        }

        public Button Button;

        Button IEventPreviewPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        public AudioClip ClickSFX;
        
        public SelectedObjGlowBehaviour ObjectGlowScript;

        /// <summary>
        /// Icon must be assigned before ResizeImage, which reads the new sprite's rect.
        /// </summary>
        public void Initialize(EventPreviewPresentation theEvent, Action onClick)
        {
            EventId = theEvent.Id;
            Icon.sprite = theEvent.Image.GetIcon(IconSize.Normal);

            ResizeImage();

            Name.text = theEvent.Name;
            
            Description.text = theEvent.Description;

            IsDisabled = theEvent.IsLocked;
            
            Button.onClick.AddListener(() =>
            {
                Sound.PlaySelectSfx(ClickSFX);
            });
            
            Button.SetOnClick(onClick);

            // The glow behaviour is optional on the prefab and is always told there are no
            // requirements.
            if (ObjectGlowScript != null)
            {
                ObjectGlowScript.Init(hasRequirements: false);
            }
        }

        public override void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Grows the icon rect left and up by the sprite's height beyond DefaultIconSize, scaled by
        /// EventPreviewIconSize / DefaultIconSize. E.g. a sprite 20 units taller than the default
        /// with a ratio of 0.5 gives offsetMin.x = -10 and offsetMax.y = 10; a shorter sprite gives
        /// a negative difference and shrinks the rect instead.
        /// </summary>
        private void ResizeImage()
        {
            var yheight = Icon.sprite.rect.height;
            var difference = yheight - ImageHelper.DefaultIconSize;
            var tMultiplier = ImageHelper.EventPreviewIconSize / ImageHelper.DefaultIconSize;
            var resizedDifference = difference * tMultiplier;
            Icon.rectTransform.offsetMin = new Vector2(-resizedDifference, 0);
            Icon.rectTransform.offsetMax = new Vector2(0, resizedDifference);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/EventPreviewPresenter"; }
        }
    }
}
