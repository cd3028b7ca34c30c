/*
 * Shows one possession as a small icon with a tooltip and, unless hidden, its level as a count. It
 * keeps the presentation in Possession for later use and lets callers attach a single click action
 * to the move button.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class ThingPossessionPresenter : Presenter, IThingPossessionPresenter
    {
        public Image Icon;
        public GameObject Quantity;
        public Text QuantityText;
        public Button MoveItem;
        public PossessionPresentation Possession { get; set; }
        public SelectedObjGlowBehaviour GlowScript;

        Button IThingPossessionPresenter.Button { get => MoveItem; set => MoveItem = value; }
        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/Quality Icons/ThingPresentor";
            }
        }

        public void SetButton(Action onClick)
        {
            // Removes listeners added earlier through code, so repeated calls replace the action
            // instead of stacking it; RemoveAllListeners does not affect listeners set up in the
            // inspector.
            MoveItem.onClick.RemoveAllListeners();
            MoveItem.SetOnClick(onClick);
        }

        public void Init(PossessionPresentation presentation, bool hideCount, bool jettison)
        {
            if (hideCount)
            {
                // Hiding the whole quantity object leaves QuantityText unset.
                Quantity.SetActive(false);
            }
            else
            {
                QuantityText.text = presentation.Level.ToString();
            }
            Possession = presentation;
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            Tooltip.Bind(gameObject, presentation.Name, TooltipHelper.GetTooltipDescription(presentation));
            // The jettison flag is passed straight to the glow script.
            GlowScript.Init(jettison);
        }

        void Awake()
        {

        }
    }
}
