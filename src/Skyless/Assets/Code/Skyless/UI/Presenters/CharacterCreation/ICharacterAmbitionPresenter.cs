/*
 * Ambition choice presenter set up from an ambition event, with a selection callback, random
 * choice and the selected branch id.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterAmbitionPresenter : IPresenter
    {
        void Initialise(EventPresentation ambitionEvent, Action<BranchPresentation, ICharacterChoicePresenter> onClick, ICharacterCreationPresenter creationPres);
        void SetSelectedAmbition(ICharacterChoicePresenter choicePres);

        int? BranchId { get; }

        void Random();
    }
}
