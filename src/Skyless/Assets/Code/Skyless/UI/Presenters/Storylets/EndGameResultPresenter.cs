/*
 * Shows the end-of-game screen: it fades in over two seconds, plays the victory music as an
 * interrupt, fills in the ending's title and text, and adds one standard result line for each
 * visible quality result. Matching ambition artwork is switched on for results whose QuestId
 * matches an AmbitionObjects entry. EndGameLegacy then destroys this screen and opens the legacy
 * creation scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using DG.Tweening;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Sirenix.Serialization;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class EndGameResultPresenter : Presenter, IEndGameResultPresenter
    {
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/EndGameResult"; }
        }

        [Inject]
        private IPresenterFactory<IStandardResultPresenter> _standardFactory;
        [Inject]
        private ILegacyScreenController _legacyScreenController;
        [Inject]
        private IMusicService _musicService;

        public HyperText Title;
        public HyperText Description;
        public Transform ButtonTransform;

        public CanvasGroup CanvasGroup;

        [OdinSerialize]
        public List<AmbitionCompleteData> AmbitionObjects;

        public void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages)
        {
            // Alpha starts at 0 and DOFade raises it to 1 over 2 seconds; SetUpdate(true) runs the
            // tween independently of Time.timeScale, so it still plays while the game is paused.
            CanvasGroup.alpha = 0f;
            
            CanvasGroup.DOFade(1f, 2f).SetUpdate(true);
            _musicService.PlayInterrupt(_musicService.TrackListing.Victory, true);

            Title.text = eventPresentation.Name;
            Description.text = eventPresentation.Description;
            
            // All victory artwork is hidden first, so only the ambitions named in this result end
            // up visible.
            foreach (var ambitionData in AmbitionObjects)
            {
                ambitionData.VictoryGameObject.SetActive(false);
            }
            
            // Keeps only quality results that are not in the Hidden category, in their original
            // order.
            var qualityMessages = messages
                .Where(x => x.IsQualityMessage)
                .OfType<QResultPresentation>()
                .Where(y => y.Category != Category.Hidden)
                .ToList();
            foreach (var message in qualityMessages)
            {
                var ambitionObject = AmbitionObjects.FirstOrDefault(x => x.qualityId == message.QuestId);
                // An entry whose qualityId is 0 is treated as no match, so nothing is shown for
                // it.
                if (ambitionObject.qualityId != 0)
                {
                    ambitionObject.VictoryGameObject.SetActive(true);
                }
                
                // Each result line is added under the title's parent, after the existing children.
                var presenter = _standardFactory.Create(Title.transform.parent, string.Empty);
                presenter.Initialize(message);
            }

            // Moves the button container back to the end, below the newly appended result lines.
            ButtonTransform.SetAsLastSibling();
        }

        /// <summary>
        /// The screen is destroyed before the creation scene is requested, with true passed to
        /// CreationScene.
        /// </summary>
        public void EndGameLegacy()
        {
            Destroy();
            _legacyScreenController.CreationScene(true);
        }
    }
}
