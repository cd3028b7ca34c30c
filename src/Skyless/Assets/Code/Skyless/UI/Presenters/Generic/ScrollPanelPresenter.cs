/*
 * A full-screen scrolling panel that exposes its content, button and footer containers for callers
 * to fill. It hides its title and description when given no text and plays a sound when the close
 * button is pressed. Close clicks reach subscribers through OnCloseClick. CloseDisabled, SetAlpha
 * and SetHasSecondary adjust interactivity, fading and the value of the HasSecondary override.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Candlelight.UI;
using UniRx;
using TMPro;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class ScrollPanelPresenter : PanelPresenter, IScrollPanelPresenter
    {
       public RectTransform ContentContainer;
        public RectTransform ButtonContainer;
        public RectTransform FooterButtonContainer;
        public CanvasGroup ContainerCanvas;
        public HyperText Title;
        public HyperText Description;
        public Button CloseButton;
        public AudioClip CloseSFX;
        public ChromelessScrollRect ScrollRect;
        bool _hasSecondary;
        ChromelessScrollRect IScrollPanelPresenter.ScrollRect { get => ScrollRect; set => ScrollRect = value; }
        RectTransform IScrollPanelPresenter.FooterButtonContainer { get => FooterButtonContainer; set => FooterButtonContainer = value; }

        void Awake()
        {
            // The sound listener is added once here, so it plays alongside any handlers subscribed
            // through OnCloseClick.
            CloseButton.onClick.AddListener(() => SoundHelper.PlaySelectSfx(CloseSFX, false));
        }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/Panel-Full";
            }
        }

        string IScrollPanelPresenter.Title
        {
            get
            {
                return Title.text;
            }

            set
            {
                // Null or empty hides the text object without clearing it, so the getter still
                // returns the previous text; for example, setting "Cargo" and then "" leaves
                // Title.text as "Cargo" while hidden.
                if (String.IsNullOrEmpty(value))
                {
                    Title.gameObject.SetActive(false);
                }
                else
                {
                    Title.gameObject.SetActive(true);
                    Title.text = value;
                }
            }
        }

        string IScrollPanelPresenter.Description
        {
            get
            {
                return Description.text;
            }

            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    Description.gameObject.SetActive(false);
                }
                else
                {
                    Description.gameObject.SetActive(true);
                    Description.text = value;
                }
            }
        }

        IObservable<Unit> IScrollPanelPresenter.OnCloseClick { get { return CloseButton.OnClickAsObservable(); } }

        public void CloseDisabled(bool disabled)
        {
            // The null check lets this be called on a panel whose close button is unassigned or
            // already destroyed.
            if(CloseButton != null)
                CloseButton.interactable = !disabled;
        }
	
        public RectTransform GetContent()
	    {
		    return ContentContainer;
	    }
	
        public RectTransform GetButtonContainer()
	    {
		    return ButtonContainer;
	    }

        public void ClearContents()
        {
            if (ContentContainer.childCount > 0)
            {
                foreach(Transform child in ContentContainer)
                {
                    // Destroy is deferred to the end of the frame, so the children stay counted
                    // and listed until then, and calling it inside the loop does not disturb the
                    // iteration.
                    Destroy(child.gameObject);
                }
            }
        }

        public void SetAlpha(float a)
        {
            ContainerCanvas.alpha = a;
        }

        public void SetHasSecondary(bool hasSecondary)
        {
            // Only stored here; HasSecondary reports it and stays false until this is called.
            _hasSecondary = hasSecondary;
        }

        public override bool HasSecondary { get { return _hasSecondary; } }
    }
}
