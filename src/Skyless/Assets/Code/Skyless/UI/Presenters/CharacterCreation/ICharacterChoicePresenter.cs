/*
 * Presenter for one creation choice. It is set up from a branch with a description, a click
 * action, an icon and a history flag. It supports selection, deselection, highlight removal and
 * finishing animations, and it exposes its branch, icon, button and on-screen state.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterChoicePresenter : IPresenter
    {
        void Initialize(BranchPresentation item, string description, Action onClick, Sprite icon, bool history);
        void SetIcon(Sprite icon);
        Sprite ReturnIcon();
        int ReturnBranch();
        void Deselect();
        void SelectedChoice();
        void FinishAnimation();
        void RemoveHighlight();
        
        Button Button { get; set; }
        bool CurrentlySelected { get; }
        /// <summary>
        /// Paired with the OnScreen property, which holds the on-screen state.
        /// </summary>
        void OnScreenCheck();
        
        bool OnScreen { get; }

    }
}
