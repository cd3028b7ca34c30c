/*
 * Declares the in-storylet view, initialised from an EventPresentation. Branch items go into
 * BranchContainer and are handed back with the scroll rect through StorePanel.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IStoryletInPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation);

        RectTransform BranchContainer { get; }

        void StorePanel(ChromelessScrollRect scrollRect, List<IBranchPresenter> items);
    }
}
