/*
 * Fills one shipyard trade card with a ship's name, description, stats and net cost, and wires its
 * trade button to a callback supplied by the caller. Initialize should run once per card, because
 * every call adds another click listener. Update polls the event system each frame so the
 * interface can report whether the trade button currently has focus. LoadShipPrefab places a ship
 * image under ShipContainer and hands back its LocoPresenter.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    using System;
    using global::Skyless.Assets.Code.Skyless.Game.BehaviourScripts;

    using UnityEngine;
    using UnityEngine.UI;

    using Candlelight.UI;

    using global::Priderel.Core;

    using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
    using global::Skyless.Assets.Code.Skyless.UI.Presenters.Hold;

    using UnityEngine.EventSystems;

    public class ShipAvailabilityPresenter : Presenter, IShipAvailabilityPresenter
    {
        public HyperText Title;
        public HyperText Description;
        public HyperText Armour;
        public HyperText Quarters;
        public HyperText Hold;
        public HyperText Handling;
        public HyperText Cost;
        public Button TradeButton;
        public RectTransform ShipContainer;

        /// <summary>
        /// Rewritten every frame by Update; true only while the trade button is the event system's
        /// selected object.
        /// </summary>
        private bool _currentlySelected = false;

        bool IShipAvailabilityPresenter.CurrentlySelected
        {
            get { return _currentlySelected;}
        }

        private const string PREFAB_PATH = "Prefabs/UI/Views/Ship Hold Images/";
        private const string DEFAULT_SHIP_PREFAB = "defaultship";

        Button IShipAvailabilityPresenter.TradeButton { get { return TradeButton; } set { TradeButton = value; } }

        public SelectedObjGlowBehaviour GlowScript;

        public override string PrefabPath { get { return "Prefabs/UI/Views/Shipyard/ShipAvailability"; } }

        private void Update()
        {
            // Reading the selected object rather than click events means focus reached by keyboard
            // or controller navigation also counts.
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            if (selected == TradeButton.gameObject)
            {
                _currentlySelected = true;
            }
            else
            {
                _currentlySelected = false;
            }
        }

        public void Initialize(Quality ship, int armour, string armourDiff, int quarters, string quartersDiff, int hold, string holdDiff, int handling, int cost, string costDiff, bool interactable, Action<Quality, ShipAvailabilityPresenter, int, Availability> onTrade, int currentTrainValue, Availability availability)
        {
            Title.text = ship.Name;
            Description.text = ship.Description;
            Armour.text = armour.ToString();
            // Each tooltip attaches to the label's parent object, not the label, and the diff
            // string is inserted into the sentence unchanged.
            Tooltip.Bind(Armour.transform.parent.gameObject, "Armour", "You will receive a " + armourDiff + " change to armour if you trade in for this locomotive.");
            Quarters.text = quarters.ToString();
            Tooltip.Bind(Quarters.transform.parent.gameObject, "Quarters", "You will receive a " + quartersDiff + " change to quarters if you trade in for this locomotive.");
            Hold.text = hold.ToString();
            Tooltip.Bind(Hold.transform.parent.gameObject, "Hold", "You will receive a " + holdDiff + " change to hold if you trade in for this locomotive.");
            Handling.text = handling.ToString();
            // A negative cost is shown by its magnitude as a cost, so -250 reads "  Cost: 250";
            // zero or above reads as a gain.
            Cost.text = cost < 0 ? "  Cost: " + Mathf.Abs(cost) : "  Gain: " + cost;
            Tooltip.Bind(Cost.transform.parent.gameObject, cost < 0 ? "Cost" : "Gain", "Trading in for this locomotive will " + costDiff);
            TradeButton.interactable = interactable;
            // The lambda captures these arguments, so a click reports the values passed to this
            // call.
            TradeButton.onClick.AddListener(() => onTrade(ship, this, currentTrainValue, availability));

			GlowScript.Init(false);
        }

        public LocoPresenter LoadShipPrefab()
        {
            // Always loads the default ship image, whichever ship was passed to Initialize.
            GameObject prefab = Instantiate(Resources.Load(PREFAB_PATH + DEFAULT_SHIP_PREFAB) as GameObject);
            prefab.transform.SetParent(ShipContainer.transform);
            return prefab.GetComponent<LocoPresenter>();
        }

    }
}
