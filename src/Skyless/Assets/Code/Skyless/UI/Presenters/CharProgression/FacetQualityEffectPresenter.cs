/*
 * Shows a single quality effect as a small icon with a level badge, a hover tooltip, and either a
 * circular or a square mask and frame. Init fills the icon and badge, forces the circular shape
 * and binds the tooltip text. The Value setter later updates the badge and hides it for
 * non-positive values.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class FacetQualityEffectPresenter : Presenter, IFacetQualityEffectPresenter
    {
        public Image Icon;
        public Sprite CircleMask;
        public Sprite CircleBorder;
        public Sprite SquareMask;
        public Sprite SquareBorder;
        public Image Mask;
        public Image Frame;
        public GameObject ValueCircle;
        public Text ValueText;
        
        public void Init(string iconName, string qualityName, string description, int level, bool setTo)
        {
            Tooltip.Bind(this.gameObject, description);
            Icon.sprite = ImageHelper.GetIcon(iconName, IconSize.Small);
            ValueCircle.SetActive(true);
            ValueText.text = level.ToString();
            MakeCircular();

            // For a level of 3 the tooltip reads "Name +3". For -2 it reads "Name -2", since the
            // number carries its own minus sign. With setTo it reads "Name 3", as an absolute
            // value rather than a change.
            string sign = (level > 0) ? " +" : " ";
            if (setTo)
                sign = " ";
            Tooltip.Bind(this.gameObject, qualityName + sign + level, description);
        }
        
        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/FacetQualityEffect";

        /// <summary>
        /// Only changed by the Value setter; Init writes the badge text without updating this
        /// field.
        /// </summary>
        private int _value;
        public int Value
        {
            get { return _value; }
            set
            {
                // The badge hides for 0 or negative values, whereas Init always shows it.
                ValueCircle.SetActive(value > 0);
                ValueText.text = value.ToString();
                _value = value;
            }
        }

        public void MakeCircular()
        {
            Mask.sprite = CircleMask;
            Frame.sprite = CircleBorder;
        }

        public void MakeSquare()
        {
            Mask.sprite = SquareMask;
            Frame.sprite = SquareBorder;
        }
    }
}
