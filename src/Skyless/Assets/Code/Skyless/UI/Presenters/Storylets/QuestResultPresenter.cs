/*
 * Shows a quest heading with its name, an optional description and a small icon, built from either
 * a quality result message or a Quality record. QuestId is set on both paths, so it can be used to
 * match this heading to the quest. The Objectives rect is exposed through the interface as the
 * container for objective lines.
 */
using Candlelight.UI;
using DG.Tweening;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Colors;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class QuestResultPresenter : Presenter, IQuestResultPresenter
    {
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/QuestResultPresenter"; }
        }

        public int QuestId { get; private set; }

        public HyperText Name;
        public HyperText Description;
        public Image Icon;

        public RectTransform Objectives;
        RectTransform IQuestResultPresenter.ObjectivesContainer
        {
            get { return Objectives; }
        }

        /// <summary>
        /// Built from a result message: the description is hidden when Message is null or empty,
        /// and the result's tooltip is bound to the icon.
        /// </summary>
        public void Initialize(QResultPresentation resultPresentation)
        {
            QuestId = resultPresentation.QuestId;
            Name.text = resultPresentation.QualityName;
            
            if (string.IsNullOrEmpty(resultPresentation.Message))
            {
                Description.gameObject.SetActive(false);
            }
            else
            {
                Description.text = resultPresentation.Message;
            }
            
            Icon.sprite = resultPresentation.ImageName.GetIcon(IconSize.Small);
            
            Tooltip.Bind(Icon.gameObject, string.Empty, resultPresentation.Tooltip);
        }

        /// <summary>
        /// Built from a Quality record: the description is always hidden and no tooltip is bound.
        /// </summary>
        public void Initialize(Quality questQuality)
        {
            Name.text = questQuality.Name;
            
            Description.gameObject.SetActive(false);

            Icon.sprite = questQuality.Image.GetIcon(IconSize.Small);

            QuestId = questQuality.Id;
        }
    }
}
