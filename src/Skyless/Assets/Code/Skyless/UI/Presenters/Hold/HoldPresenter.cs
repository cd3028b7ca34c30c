/*
 * Hold panel view that shows the ship's name, base stats with enhancement modifiers, a
 * hold-capacity bar and an engine-problems notice. It also provides containers for the diagram,
 * prospects and hold items. Setting NumberOfHoldItems or CurrentMaxHold, directly or through
 * SetOccupiedHold, redraws the bar and its text each time. A prospect chosen for focus is only
 * stored here and handed to the input handler on the next LateUpdate.
 */
using Candlelight.UI;
using DG.Tweening;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using System.Collections.Generic;
using Priderel.Core;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Data;
using ScrollRect = UnityEngine.UI.ScrollRect;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class HoldPresenter : PanelPresenter, IHoldPresenter
    {
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
		
        private int _numberOfHoldItems;
		private int _currentMaxHold;

		public Button CloseButton;
        public HyperText Name;
		public HyperText ModelName;
		public HyperText EngineProblems;
        public HyperText Agility;
        public HyperText Hold;
        public HyperText Quarters;
        public HyperText Hull;
        public RectTransform DiagramContainer;
        public RectTransform ProspectsGrid;
        public RectTransform HoldGrid;
		public Slider HoldBar;
		public HyperText HoldBarText;
		public Button JettisonButton;

		/// <summary>
		/// Pending selection target, cleared once applied.
		/// </summary>
		private GameObject _prospectToSelect;

        Button IHoldPresenter.JettisonButton
        {
            get { return JettisonButton; }
        }

		Button IHoldPresenter.CloseButton
		{
			get { return CloseButton; }
		}

	    public int NumberOfHoldItems
	    {
		    get { return _numberOfHoldItems; }
		    set
		    {
			    _numberOfHoldItems = value;
			    UpdateHoldPercentageBar();
		    }
	    }

	    public int CurrentMaxHold
	    {
		    get { return _currentMaxHold; }
		    set
		    {
			    _currentMaxHold = value;
			    UpdateHoldPercentageBar();
		    }
	    }

	    public override bool HasSecondary
	    {
		    get { return false; }
	    }

	    public RectTransform GetDiagramContainer()
        {
            return DiagramContainer;
        }

        public RectTransform GetProspectContainer()
        {
            return ProspectsGrid;
        }

        public RectTransform GetHoldContainer()
        {
            return HoldGrid;
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/Hold"; }
        }

        /// <summary>
        /// Sets the same names as UpdateName, plus the jettison tooltip binding.
        /// </summary>
        public void Initialise(PossessionPresentation shipPresentation)
        {
            Name.text = shipPresentation.NameWithoutSuffix;
			ModelName.text = shipPresentation.BaseName;

			Tooltip.Bind(JettisonButton.gameObject, "Jettison cargo");
        }

		public void DisplayEngineProblemText(bool shouldDisplay)
		{
			// Does nothing when the text component is not assigned; otherwise it shows the notice
			// or clears it.
			if (EngineProblems != null && EngineProblems.text != null)
			{
				EngineProblems.text = shouldDisplay
					? "<descriptivebold>You no longer meet the requirements for some of your locomotive equipment. You are experiencing Engine Problems, which halve your heat capacity! To fix this, make sure you meet the quality requirements or unequip the affected items in port.</descriptivebold>"
					: string.Empty;
			}
		}

        public void StoreProspectToSelectGameObj(GameObject prospectToSelect)
        {
            _prospectToSelect = prospectToSelect;
        }

        void LateUpdate()
        {
            // Applied after that frame's Update calls, then cleared so the selection is not set
            // again every frame.
            if (_prospectToSelect != null)
            {
                _runtimeInputHandler.SetFirstSelected(_prospectToSelect);
                _prospectToSelect = null;
            }
        }

        public void UpdateName(PossessionPresentation shipPresentation)
        {
            Name.text = shipPresentation.NameWithoutSuffix;
			ModelName.text = shipPresentation.BaseName;
        }

        public void SetOccupiedHold(int current, int max)
        {
			UnityEngine.Debug.Log("Current: " + current + " Max: " + max);

			// Each setter redraws the bar, and after the second one the bar reflects both new
			// values.
			CurrentMaxHold = max;
	        NumberOfHoldItems = current;
        }

        /// <summary>
        /// For each stat, Key is the base value and Value the modifier. The tooltips describe only
        /// the base and bind to each text's parent object.
        /// </summary>
        public void SetEnhancements(KeyValuePair<int, int> quarters, KeyValuePair<int, int> hold, KeyValuePair<int, int> hull)
        {
            Hold.text = DescribeEnhancement(hold);
            Quarters.text = DescribeEnhancement(quarters);
            Hull.text = DescribeEnhancement(hull);

            Tooltip.Bind(Hull.transform.parent.gameObject, "Armour",
                "This Locomotive has a base armour rating of " + hull.Key + ".");

            Tooltip.Bind(Quarters.transform.parent.gameObject, "Quarters",
                "Your Locomotive can carry a maximum of " + quarters.Key + " crew.");

            Tooltip.Bind(this.Hold.transform.parent.gameObject, "Hold",
                "This Locomotives Hold has space to carry " + hold.Key + " goods.");
        }

        /// <summary>
        /// A zero modifier shows just the base, e.g. "12". Otherwise the modifier follows in a
        /// color chosen from it: 12 with +3 gives "12 &lt;color=…&gt;+3&lt;/color&gt;", and with -2
        /// the minus sign comes from the number itself.
        /// </summary>
        private string DescribeEnhancement(KeyValuePair<int, int> value)
        {
            string text = value.Key.ToString();
            if (value.Value == 0)
            {
                return text;
            }
            text += " <color=" + TooltipHelper.GetColorForEnhancement(value.Value) + ">";
            if (value.Value >= 0)
            {
                text += "+";
            }
            text += value.Value;
            text += "</color>";

            return text;
        }

        public void UpdateHoldPercentageBar()
        {
            // An empty hold gives 0 without dividing. Otherwise 12 of 40 gives 0.3 and the text
            // "Hold: 12/40".
            if (NumberOfHoldItems != 0)
            {
                // The count is cast to float so the ratio is not cut to an integer.
                HoldBar.value = (float) NumberOfHoldItems / CurrentMaxHold;
            }
            else
            {
                HoldBar.value = 0;
            }

            HoldBarText.text = "Hold: " + NumberOfHoldItems + "/" + CurrentMaxHold;
        }
    }
}
