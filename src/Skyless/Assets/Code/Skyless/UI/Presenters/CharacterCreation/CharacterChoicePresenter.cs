/*
 * Shows one selectable branch option during character creation. Initialize fills the title,
 * description and help text from a BranchPresentation and a description string, sets the icon, and
 * wires the click handler and click sound. It also locks the button when the branch is locked.
 * Unity's select and deselect events track focus, while Deselect, SelectedChoice and
 * RemoveHighlight change visuals only by setting image alpha. The on-screen flag changes only when
 * OnScreenCheck is called.
 */
using System;
using System.Collections.Generic;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using ModestTree;
using Rewired;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterChoicePresenter : Presenter, ICharacterChoicePresenter, ISelectHandler, IDeselectHandler
    {
        [ReadOnly] public int BranchId;

        private bool _disabled;

        /// <summary>
        /// Keeps Button.interactable as the inverse of the flag, so Button must be assigned before
        /// this is set.
        /// </summary>
        public bool Disabled
        {
            get { return _disabled; }
            set
            {
                Button.interactable = !value;
                _disabled = value;
            }
        }

        /// <summary>
        /// Stale until OnScreenCheck runs; nothing else updates it.
        /// </summary>
        private bool _currentlyOnScreen;

        bool ICharacterChoicePresenter.OnScreen
        {
            get { return _currentlyOnScreen; }
        }

        public HyperText Subtitle,
            Historytitle,
            Subdescription,
            Subhelptext;

        public Image Icon;
        public Button Button;

        private float _uiHeight;

        Button ICharacterChoicePresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        bool ICharacterChoicePresenter.CurrentlySelected
        {
            get { return _currentlySelected; }
        }

        public Animator Animator;
        public AudioClip ClickSFX;
        public VerticalLayoutGroup VerticalLayoutGrp;

        private BranchPresentation _theBranch;
        private Action _previousBackAction;
        private Button _modalCloseBtn;
        private GameObject _modalNavInfo;
        private bool _currentlySelected;

        public SelectedObjGlowBehaviour ObjectGlowScript;
        public Image Selected;

        private IList<IDisposable> _disposables = new List<IDisposable>();
        public string IconName;

        public void Initialize(
            BranchPresentation theBranch,
            string description,
            Action onClick,
            Sprite icon,
            bool history
        )
        {
            IconName = icon.name;
            _currentlySelected = false;
            _uiHeight = 0.0f;
            BranchId = theBranch.Id;

            // History mode hides Subtitle and shows Historytitle instead, with the branch name
            // wrapped in descbold tags.
            if (history)
            {
                Subtitle.gameObject.SetActive(false);
                Historytitle.gameObject.SetActive(true);
            }
            else
            {
                Subtitle.text = theBranch.Name.ToUpper();
            }

            // Example: "Main<descriptive>Hint" gives ["Main", "Hint"], and "Main" alone gives
            // ["Main"]. Any segments after the second are dropped.
            var levels = description.Split(new[] { "<descriptive>" }, StringSplitOptions.None);

            if (levels.Length > 0)
            {
                if (history)
                {
                    Historytitle.text = "<descbold>" + theBranch.Name + "</descbold>";
                    Subdescription.text = levels[0];
                }
                else
                {
                    Subdescription.text = levels[0];
                }
            }

            // Cleared first so a description without the marker leaves no text from an earlier
            // Initialize.
            Subhelptext.text = string.Empty;
            if (levels.Length > 1)
                Subhelptext.text = "<descriptive>" + levels[1];

            SetIcon(icon);

            Button.SetOnClick(onClick);
            // A locked branch makes the button non-interactable through the Disabled setter.
            Disabled = theBranch.IsLocked;
            Button.onClick.AddListener(
                delegate
                {
                    // The sound component is looked up on each click, not cached at
                    // initialization.
                    GetComponentInParent<UiSoundBehaviour>()
                        .PlaySelectSfx(ClickSFX, false);
                }
            );
            _theBranch = theBranch;
            // The glow is optional here. RemoveHighlight and Deselect skip it when missing.
            if (ObjectGlowScript != null)
                ObjectGlowScript.Init(_theBranch.QualityRequirements.Count > 0);
        }

        public void SetIcon(Sprite icon)
        {
            Icon.sprite = icon;
        }

        public Sprite ReturnIcon()
        {
            return Icon.sprite;
        }

        public int ReturnBranch()
        {
            return BranchId;
        }

        public void OnScreenCheck()
        {
            // Bounds are strict: x equal to 0 or Screen.width counts as off-screen. Only the
            // horizontal position is checked.
            _currentlyOnScreen = transform.position.x < Screen.width && transform.position.x > 0;
        }

        public override string PrefabPath
        {
            get
            {
                return
                    "Prefabs/UI/Views/CharacterCreation/Elements/CharacterChoicePresenter";
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            _currentlySelected = true;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _currentlySelected = false;
        }

        public void FinishAnimation()
        {
            // Jumps straight to the Animator state named "Disabled".
            Animator.Play("Disabled");
        }

        public void RemoveHighlight()
        {
            if (ObjectGlowScript != null)
                ChangeAlpha(ObjectGlowScript.Glow, 0.0f);
        }

        /// <summary>
        /// Clears both the glow and the Selected image. SelectedChoice restores only Selected, not
        /// the glow.
        /// </summary>
        public void Deselect()
        {
            if (ObjectGlowScript != null)
                ChangeAlpha(ObjectGlowScript.Glow, 0.0f);
            ChangeAlpha(Selected, 0.0f);
        }

        public void SelectedChoice()
        {
            ChangeAlpha(Selected, 1f);
        }

        private void ChangeAlpha(Image image, float newAlpha)
        {
            // Color is a struct, so it is copied, changed and assigned back.
            var color = image.color;
            color.a = newAlpha;
            image.color = color;
        }

        public override void OnDestroy()
        {
            // Disposes registered subscriptions before the base teardown runs.
            _disposables.ForEach(x => x.Dispose());

            base.OnDestroy();
        }
    }
}
