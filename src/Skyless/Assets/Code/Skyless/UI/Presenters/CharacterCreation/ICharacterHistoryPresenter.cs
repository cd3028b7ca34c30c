/*
 * Describes a history step that shows an event's branches as choices and reports the pick through
 * a callback.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterHistoryPresenter : IPresenter
    {
        /// <summary>
        /// The callback receives the chosen card, its branch and an int.
        /// </summary>
        void Initialise(EventPresentation branchPresentation, Action<ICharacterChoicePresenter, BranchPresentation, int> onChooseBranch, string title, string description, ICharacterCreationPresenter creationPres, string panelDesc);
        void Random();
        /// <summary>
        /// Null until a branch is chosen (or drawn by Random).
        /// </summary>
        int? BranchId { get; }
        void SetSelectedTwist(ICharacterChoicePresenter choicePres);
    }
}
