/*
 * Shows a storylet challenge as a small icon with a tooltip giving the success chance, and tints
 * the dice icon by difficulty. The tooltip reads, for example, "Your Watchful gives you a <b>60%
 * chance of success</b>" when Name is Watchful and TargetNumber is 60.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Colors;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class ChallengePresenter: Presenter, IChallengePresenter
    {
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/Challenge"; }
        }

        public Image Icon;

        public Image DiceIcon;

        public void Initialize(ChallengePresentation challenge)
        {
            Icon.sprite = challenge.ImageName.GetIcon(IconSize.Small);
            
            Tooltip.Bind(gameObject, string.Empty, "Your " + challenge.Name + " gives you a <b>" + challenge.TargetNumber + "% chance of success</b>");

            // Medium is orange, hard is red, and every other level, including any unlisted value,
            // falls through to green.
            switch (challenge.ChallengeLevel)
            {
                case global::Priderel.Presentation.Enums.ChallengeGroup.medium:
                    DiceIcon.color = UIColors.ChallengeOrange;
                    break;
                case global::Priderel.Presentation.Enums.ChallengeGroup.hard:
                    DiceIcon.color = UIColors.ChallengeRed;
                    break;
                default:
                    DiceIcon.color = UIColors.ChallengeGreen;
                    break;
            }
        }
    }
}
