using System.Collections.Generic;
using Candlelight.UI;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    /// <summary>
    /// The end of a storylet: what happened, and one result line per message (quality changes get
    /// their own presenter, other messages are listed as text).
    /// </summary>
    public class StoryletEndPresenter : Presenter, IStoryletEndPresenter
    {
        [Inject]
        private IPresenterFactory<IStandardResultPresenter> _resultFactory;

        public HyperText Title;
        public HyperText Description;
        public HyperText Messages;
        public RectTransform ResultContainer;
        public CanvasGroup CanvasGroup;

        CanvasGroup IStoryletEndPresenter.CanvasGroup => CanvasGroup;

        public override string PrefabPath => "Prefabs/UI/Views/Storylet/StoryletEnd";

        /// <summary>
        /// The event may be null (a bazaar completion); the title and text then stay empty until
        /// HardSetDescription.
        /// </summary>
        public void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages)
        {
            Title.text = eventPresentation != null ? eventPresentation.Name : string.Empty;
            Description.text = eventPresentation != null ? eventPresentation.Description : string.Empty;
            Messages.text = string.Empty;
            foreach (var message in messages)
            {
                var qualityMessage = message as QResultPresentation;
                if (qualityMessage != null)
                {
                    _resultFactory.Create(ResultContainer).Initialize(qualityMessage);
                }
                else
                {
                    Messages.text += (Messages.text.Length > 0 ? "\n" : string.Empty) + message.Message;
                }
            }
        }

        public void HardSetDescription(string satisfactionMessage)
        {
            Description.text = satisfactionMessage;
        }
    }
}
