/*
 * Captain's making presenter in character creation. Branch choices are added with a selection
 * callback, and gamepad navigation is wired from the random button. It supports random and
 * first-branch selection and exposes the selected branch id.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICaptainsMakingPresenter : IPresenter
    {
        void Init(ICharacterCreationPresenter creationPresenter, string panelDescription);
        /// <summary>
        /// A nullable int, so having no selected branch can be represented as null.
        /// </summary>
        int? BranchId { get; }
        void AddChoice(BranchPresentation branch, Action<BranchPresentation, ICharacterChoicePresenter> branchSelected);
        void SetupChoiceNav(Button randomBtn);
        void SetSelectedBranch(ICharacterChoicePresenter branchPres);

        void Random();

        void SetFirstBranch();
        void DummyBackMethod();
    }
}
