/*
 * Declares the end-of-game result view, initialised from an EventPresentation and a sequence of
 * IResultPresentation messages. IStoryletEndPresenter.Initialize takes the same arguments.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IEndGameResultPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages);
    }
}
