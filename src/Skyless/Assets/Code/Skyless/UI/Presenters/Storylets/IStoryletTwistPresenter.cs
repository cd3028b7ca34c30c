/*
 * Declares the storylet twist view, which creates its own branch presenters from
 * BranchPresentations and can delete all of them but one. It also offers its content Transform and
 * can reveal the continue button.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IStoryletTwistPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation);

        IBranchPresenter CreateBranch(BranchPresentation item);

        Transform FetchContentTransform();

        void DeleteAllExcept(IBranchPresenter except);

        void UnhideContinueButton();
    }
}
