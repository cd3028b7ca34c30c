/*
 * Backs the locomotive renaming dialog. Initialise sets the title and description.
 * SetupConfirmButton must be called before InputTextChange, because that method enables the stored
 * confirm button only while the input field holds text.
 */
#region

using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public class LocomotiveRenamingPresenter : Presenter, ILocomotiveRenamingPresenter
    {
        public HyperText Title;

        public Image Image;

        public HyperText Description;

        public RectTransform ButtonContainer;

        public InputField Input;

        /// <summary>
        /// Exposed read-only so a controller can add buttons and read the typed name.
        /// </summary>
        RectTransform ILocomotiveRenamingPresenter.ButtonContainer
        {
            get { return ButtonContainer; }
        }

        InputField ILocomotiveRenamingPresenter.Input
        {
            get { return Input; }
        }

        private IMenuButtonPresenter _confirmButton;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Shipyard/RenameLocomotive"; }
        }

        public void Initialise(string title, string description, Action onComplete, Action randomName)
        {
            Title.text = title;
            Description.text = description;
        }

        /// <summary>
        /// Starts the confirm button deactivated, so an empty field cannot be confirmed before any
        /// typing.
        /// </summary>
        public void SetupConfirmButton(IMenuButtonPresenter confirmBtn)
        {
            _confirmButton = confirmBtn;
            _confirmButton.DeactivateButton();
        }

        public void InputTextChange()
        {
            // Null or empty text disables confirm; text of only spaces still counts as non-empty
            // and enables it.
            _confirmButton.SetButtonInteractable(!string.IsNullOrEmpty(Input.text));
        }

        public void RandomName(string locoName)
        {
            UnityEngine.Debug.Log(Input.text);
        }

        /// <summary>
        /// Dispose destroys the whole dialog GameObject.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }
    }
}
