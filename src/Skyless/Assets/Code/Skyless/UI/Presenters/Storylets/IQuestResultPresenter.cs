/*
 * Declares a quest result view that can be initialised either from a QResultPresentation or
 * straight from a quest Quality. It exposes QuestId and the container for its objectives.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IQuestResultPresenter : IPresenter
    {
        int QuestId { get; }

        RectTransform ObjectivesContainer { get; }

        void Initialize(QResultPresentation resultPresentation);

        void Initialize(Quality questQuality);
    }
}
