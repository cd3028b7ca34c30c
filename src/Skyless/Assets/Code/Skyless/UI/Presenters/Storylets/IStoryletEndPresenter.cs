/*
 * Declares the storylet end view, initialised from an EventPresentation and its result messages.
 * HardSetDescription puts a given string in as the description, and a CanvasGroup covers the whole
 * view.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IStoryletEndPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages);

        void HardSetDescription(string satisfactionMessage);

        CanvasGroup CanvasGroup { get; }
    }
}
