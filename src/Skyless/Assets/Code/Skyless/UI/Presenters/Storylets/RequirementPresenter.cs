/*
 * Shows one quality requirement as an icon button, with a circular mask and frame for Status
 * requirements and a square one otherwise, plus an optional value badge. Initialize serves the
 * inline requirement row: it binds the tooltip and greys out locked requirements.
 * InitializeForModal serves the requirements modal: it binds no tooltip, leaves the button state
 * unchanged and sets up the glow script.
 */
using DG.Tweening;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Colors;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class RequirementPresenter : Presenter, IRequirementPresenter
    {
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/Requirement"; }
        }
        
        /// <summary>
        /// Inverse view of Button.interactable; no separate field is kept.
        /// </summary>
        public bool Disabled
        {
            get { return !Button.interactable; }
            set { Button.interactable = !value; }
        }
        
        public Sprite CircleMask;
        public Sprite CircleBorder;
        public Sprite SquareMask;
        public Sprite SquareBorder;
        
        public Image Mask;
        public Image Frame;
        public Image Icon;

        public Button Button;
        Button IRequirementPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        public GameObject ValueCircle;
        public Text ValueText;

        int _value;

        public SelectedObjGlowBehaviour GlowScript;
        
        /// <summary>
        /// The badge is shown only for values above 0, but the text is updated for any value; e.g.
        /// setting 0 writes "0" and hides the circle.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set
            {
                ValueCircle.SetActive(value > 0);
                ValueText.text = value.ToString();
                _value = value;
            }
        }
        
        public void Initialize(QRequirementPresentation requirement)
        {
            // The badge starts hidden on both setup paths; only setting Value can show it again.
            ValueCircle.SetActive(false);
            
            Icon.sprite = requirement.ImageName.GetIcon(IconSize.Small);
            
            // Only Status requirements change shape here; any other nature keeps the prefab's mask
            // and frame.
            if (requirement.Nature == Nature.Status)
            {
                MakeCircular();
            }
            
            Tooltip.Bind(gameObject, string.Empty, requirement.Tooltip);
            Disabled = requirement.IsLocked;
        }

        public void InitializeForModal(QRequirementPresentation requirement)
        {
            ValueCircle.SetActive(false);

            Icon.sprite = requirement.ImageName.GetIcon(IconSize.Small);

            if (requirement.Nature == Nature.Status)
            {
                MakeCircular();
            }
                
            // GlowScript must be assigned on the prefab for modal use, since this call has no null
            // check.
            GlowScript.Init(false);
        }

        public void MakeCircular()
        {
            Mask.sprite = CircleMask;
            Frame.sprite = CircleBorder;
        }

        public void MakeSquare()
        {
            Mask.sprite = SquareMask;
            Frame.sprite = SquareBorder;
        }
    }
}
