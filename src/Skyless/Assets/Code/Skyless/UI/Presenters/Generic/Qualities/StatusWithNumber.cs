/*
 * Shows one quality as a small icon with its level-and-modifier text, binding a name and
 * description tooltip and initialising the glow effect when those optional parts are assigned.
 */
using Priderel.Presentation.PresentationData;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public class StatusWithNumber : Presenter, IStatusWithNumber
    {
        public Image Icon;
        public HyperText Number;
        public Button IconButton;

        /// <summary>
        /// Exposes the public field through the interface, so callers can read and replace the
        /// button.
        /// </summary>
        Button IStatusWithNumber.IconButton
        {
            get { return IconButton; }
            set { IconButton = value; }
        }

        public SelectedObjGlowBehaviour GlowScript;

        public void Setup(PossessionPresentation presentation)
        {
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            Number.text = presentation.LevelAndModifier;
            // IconButton and GlowScript are optional, and Setup skips whichever is unassigned.
            if (IconButton != null)
            {
                Tooltip.Bind(IconButton.gameObject, presentation.Name, presentation.Description);
            }

            if (GlowScript != null)
            {
                GlowScript.Init(false);
            }
        }

        /// <summary>
        /// Path of the prefab this presenter is created from.
        /// </summary>
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Generic/Quality Icons/StatusWithNumber"; }
        }
    }
}
