/*
 * Shows one piece of equipment as a small icon whose frame colour marks whether it is eligible,
 * and wires its move button to a caller's action with a tooltip built from the stored
 * presentation. Init must run before SetButton, because the tooltip reads the presentation that
 * Init stores.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using System;
using UnityEngine;
using UnityEngine.UI;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class EquipmentPresenter : Presenter, IEquipmentPresenter
    {
        public Image Icon;
        public Image Frame;
        public Button MoveItem;
        private IEquipment _equipment;
        private global::Priderel.Presentation.PresentationData.PossessionPresentation _qualityPresentation;
        Color color;
        const string DEFAULT_FRAME_COLOUR = "#DFD2B4FF";
        const string INELIGIBLE_FRAME_COLOUR = "#AE2F3DFF";

        public SelectedObjGlowBehaviour GlowScript;

        IEquipment IEquipmentPresenter.Equipment => _equipment;

        Button IEquipmentPresenter.Button { get => MoveItem; set => MoveItem = value; }

        public void SetButton(Action onClick, String tooltipSuffix)
        {
            MoveItem.onClick.RemoveAllListeners();
            // Listeners added earlier in code are cleared first, so each call leaves exactly one
            // click action.
            MoveItem.onClick.AddListener(() => { onClick(); });

            // The suffix is appended directly to the helper's description, so callers add any
            // spacing themselves.
            Tooltip.Bind(gameObject, _qualityPresentation.Name, TooltipHelper.GetTooltipDescription(_qualityPresentation) + tooltipSuffix);
            
        }

        public void Init(IEquipment equipment, global::Priderel.Presentation.PresentationData.PossessionPresentation quality, bool ineligibleEquipment)
        {
            _equipment = equipment;
            Icon.sprite = ImageHelper.GetIcon(quality.ImageName, IconSize.Small);
            _qualityPresentation = quality;
            
            // If the colour string fails to parse, the frame keeps its current colour; the color
            // field only receives the parsed value.
            if(ColorUtility.TryParseHtmlString(ineligibleEquipment ? INELIGIBLE_FRAME_COLOUR : DEFAULT_FRAME_COLOUR, out color))
            {
            Frame.color = color;
            }
        }

        void Awake()
        {
            GlowScript.Init(false);
        }
        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Hold/EquipmentPresenter";
            }
        }
    }
}
