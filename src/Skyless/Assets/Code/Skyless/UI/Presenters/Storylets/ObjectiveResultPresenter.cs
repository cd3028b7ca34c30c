/*
 * Shows one quest objective line with a bullet sprite. An objective whose LevelAfter is 0 is shown
 * in italics with a cross; any other level shows plain text, with a tick only when QuestCompleted
 * is set.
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
    public class ObjectiveResultPresenter : Presenter, IObjectiveResultPresenter
    {
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/ObjectiveResultPresenter"; }
        }

        public Image Bullet;
        public HyperText Text;

        public Sprite TickSprite;
        public Sprite CrossSprite;

        public void Init(QResultPresentation presentation)
        {
            // Level 0 takes priority over QuestCompleted, so such an objective always gets the
            // cross.
            if (presentation.LevelAfter == 0)
            {
                Text.text = "<i>" + presentation.Message + "</i>";
                Bullet.sprite = CrossSprite;
                
            }
            else
            {
                Text.text = presentation.Message;
                // When the level is above 0 but the quest is not completed, the bullet keeps the
                // sprite set on the prefab.
                if (presentation.QuestCompleted)
                {
                    Bullet.sprite = TickSprite;
                }
            }
        }
    }
}
