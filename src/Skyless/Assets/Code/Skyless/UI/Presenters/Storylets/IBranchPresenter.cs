/*
 * Declares one storylet branch, set up with a BranchPresentation and a click callback. It offers
 * selection state, its UI height, its Animator, an int from ReturnBranch and a requirement modal.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using System;
using System.Collections;
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IBranchPresenter : IPresenter
    {
        void Initialize(BranchPresentation item, Action onClick);

        int ReturnBranch();

        /// <summary>
        /// Returns an IEnumerator, so the caller must step it, for example as a Unity coroutine.
        /// The callback is what signals the end of the result display.
        /// </summary>
        IEnumerator ShowChallengeResult(IEnumerable<IResultPresentation> messages, bool isCompromisedSuccess, Action callback);

        void SetSelected(bool isSelected);

        Button Button { get; set; }

        float UiHeight { get; }

        bool CurrentlySelected { get; }

        Animator Animator { get; }

        void DisplayRequirementModal();
    }
}
