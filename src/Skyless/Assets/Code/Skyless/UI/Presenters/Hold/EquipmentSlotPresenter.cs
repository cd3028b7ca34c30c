/*
 * One equipment slot in the hold diagram. Init stores the slot, picks the category icon and may
 * bind a slot-name tooltip. The caller wires clicks through SetOnClick and attaches the slotted
 * item's presenter with AddEquipment. The slot then owns that item presenter and destroys it
 * before itself. Highlight turns on the glow and lets pointer events pass through the equipment
 * canvas.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.Services;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Data;
using System;
using Skyless.Assets.Code.Skyless.Game;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class EquipmentSlotPresenter : Presenter, IEquipmentSlotPresenter
    {
        /// <summary>
        /// Exposed to the interface as QualityContainer.
        /// </summary>
        public RectTransform EquipmentContainer;
        public Button Button;
        public CanvasGroup EquipmentCanvas;
        public Image Glow;
        public Image Icon;
        [Header("Sprites")]
        public Sprite WeaponSmall;
        public Sprite WeaponLarge;
        public Sprite Bridge;
        public Sprite Plating;
        public Sprite Aux;

        /// <summary>
        /// Set by Init and read through the interface, so it is null until Init runs.
        /// </summary>
        private Slot _slot;
        private IEquipmentPresenter _equipment;

        public SelectedObjGlowBehaviour GlowScript;

        IEquipmentPresenter IEquipmentSlotPresenter.SlottedEquipment
        {
            get { return _equipment; }
        }

        Slot IEquipmentSlotPresenter.Slot
        {
            get { return _slot; }
        }

        Button IEquipmentSlotPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        RectTransform IEquipmentSlotPresenter.QualityContainer
        {
            get { return EquipmentContainer; }
        }

        public void AddEquipment(IEquipmentPresenter equipment)
        {
            _equipment = equipment;
        }

        public void Init(Slot slot, bool viewingInShipyard)
        {
            _slot = slot;
            SetupIcon(slot.Category);

			// A slot holding an item gets no slot-name tooltip here unless it is viewed in the
			// shipyard, where the name is bound either way.
			if (slot.EquippedItem == null || viewingInShipyard)
            {
                Tooltip.Bind(gameObject, GetTooltip(slot.Category));
            }
        }

        void Awake()
        {
            GlowScript.Init(false);
        }

		/// <summary>
		/// Any category not listed gives an empty string.
		/// </summary>
		private string GetTooltip(global::Priderel.Interfaces.Enums.Category category)
		{
			switch (category)
			{
				case global::Priderel.Interfaces.Enums.Category.Bridge: return "Bridge slot";
				case global::Priderel.Interfaces.Enums.Category.Plating: return "Plating slot";
				case global::Priderel.Interfaces.Enums.Category.Auxiliary: return "Auxiliary slot";
				case global::Priderel.Interfaces.Enums.Category.SmallWeapon: return "Small Armament slot";
				case global::Priderel.Interfaces.Enums.Category.LargeWeapon: return "Large Armament slot";
				case global::Priderel.Interfaces.Enums.Category.Scout: return "Scout slot";
				default: return String.Empty;
			}
		}

        /// <summary>
        /// Existing listeners are removed first, so calling this again replaces the handler instead
        /// of adding a second one.
        /// </summary>
        public void SetOnClick(Action onClick)
        {
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() => onClick());
        }

        public void Interactable(bool interactive)
        {
            Button.interactable = interactive;
        }

        public void Highlight()
        {
            Glow.enabled = true;
            // With raycasts not blocked, clicks on the equipment canvas pass through to whatever
            // lies beneath it.
            EquipmentCanvas.blocksRaycasts = false;
        }

        /// <summary>
        /// Scout has a tooltip but no icon case, so for Scout and any unlisted category Icon keeps
        /// the sprite the prefab had.
        /// </summary>
        void SetupIcon(global::Priderel.Interfaces.Enums.Category cat)
        {
            switch (cat)
            {
                case global::Priderel.Interfaces.Enums.Category.Bridge:
                    Icon.sprite = Bridge;
                    break;
                case global::Priderel.Interfaces.Enums.Category.Plating:
                    Icon.sprite = Plating;
                    break;
                case global::Priderel.Interfaces.Enums.Category.Auxiliary:
                    Icon.sprite = Aux;
                    break;
                case global::Priderel.Interfaces.Enums.Category.SmallWeapon:
                    Icon.sprite = WeaponSmall;
                    break;
                case global::Priderel.Interfaces.Enums.Category.LargeWeapon:
                    Icon.sprite = WeaponLarge;
                    break;
            }
        }

        /// <summary>
        /// The slotted equipment presenter is destroyed before this slot's base teardown.
        /// </summary>
        public override void Destroy()
        {
            if (_equipment != null)
                _equipment.Destroy();
            base.Destroy();
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/EquipmentSlotPresenter"; }
        }
    }
}
