/*
 * Shows one headline result line: the message text, a small icon with the result's tooltip, and a
 * square mask and border for results of Thing nature. Results of any other nature keep the mask
 * and border sprites set on the prefab, which presumably differ in shape.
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
    public class HeadlineResultPresenter : Presenter, IHeadlineResultPresenter
    {
        public HyperText Body;
        public Image Icon;
        public Image Mask;
        public Image Border;

        public Sprite SquareMask;
        public Sprite SquareBorder;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/HeadlineResultPresenter"; }
        }

        public void Initialize(QResultPresentation resultPresentation)
        {
            // Only Thing results change sprites; there is no branch that restores a different
            // shape, so the swap is one-way.
            if (resultPresentation.Nature == Nature.Thing)
            {
                Mask.sprite = SquareMask;
                Border.sprite = SquareBorder;
            }

            Body.text = resultPresentation.Message;
            Icon.sprite = resultPresentation.ImageName.GetIcon(IconSize.Small);
            
            // The tooltip is bound to the icon alone, not to the whole line.
            Tooltip.Bind(Icon.gameObject, string.Empty, resultPresentation.Tooltip);
        }
    }
}
