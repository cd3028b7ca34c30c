/*
 * One buy or sell row for a quality in the bazaar. It shows the quality's name, icon, tooltip, a
 * cost with a currency marker, the amount the player owns, and a quantity stepper wired to
 * caller-supplied actions. The chosen quantity lives only as text in QuantityOfItems and is parsed
 * back whenever it is needed. The cost is recomputed as base price times that quantity. SetToBuy
 * shows a row only when its side matches the current mode.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using UnityEngine;
using UnityEngine.UI;
using Priderel.Core;
using System;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
	public class BazaarAvailabilityPresenter : Presenter, IBazaarAvailabilityPresenter
	{
		#region Unity Hookups
		public HyperText Title;
		public Text ButtonText;
		public Text QuantityOfItems;
		public Text QuantityPlayerOwnsText;
		public GameObject Quantity;
		public GameObject IconContainer;
		public Button Button;
		public Button MoreButton;
		public Button LessButton;
		public HyperText Cost;
		public Image Icon;
		/// <summary>
		/// Markup placed before every cost figure, so the currency quad comes before the number.
		/// </summary>
		private const string QUAD = "<quad class=\"currency\"> ";
		public CanvasGroup CanvasGroup;
		public SelectedObjGlowBehaviour GlowScript;
		#endregion

		#region Interface Properties
		CanvasGroup IBazaarAvailabilityPresenter.CanvasGroup { get { return CanvasGroup; } }
		Button IBazaarAvailabilityPresenter.MoreButton {get { return MoreButton; } set { MoreButton = value; } }
		Button IBazaarAvailabilityPresenter.LessButton { get { return LessButton; } set { LessButton = value; } }
		Button IBazaarAvailabilityPresenter.BuyButton { get { return Button; } set { Button = value; } }
		GameObject IBazaarAvailabilityPresenter.QualityIcon { get { return IconContainer; } set { IconContainer = value; } }
		#endregion

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Bazaar/BazaarAvailability"; }
		}

		public void InitializeBargainOrProspect(bool buy, int cost, int sellprice, Quality quality, Action onClick, Action increaseItem, Action decreaseItem, int playerOwnsQuantity, bool buttonInteractable)
		{
			Title.text = quality.Name;
			ButtonText.text = buy ? "Buy" : "Sell";
			// Buying shows "- " with cost and selling shows "+ " with sellprice. For example, buy
			// with cost 40 displays "- " + QUAD + "40".
			string text = (buy? "- " : "+ ") + QUAD;
			Cost.text = text + (buy ? cost : sellprice);
			Icon.sprite = ImageHelper.GetIcon(quality.Image, IconSize.Small); 
			Button.SetOnClick(onClick);
			MoreButton.SetOnClick(increaseItem);
			LessButton.SetOnClick(decreaseItem);
			SetBuySellButtonInteractability(buttonInteractable);
			QuantityPlayerOwnsText.text = playerOwnsQuantity.ToString();
			Tooltip.Bind(
				IconContainer,
				quality.Name,
				TooltipHelper.GetTooltipDescription(quality));
			GlowScript.Init(false);
		}

		public void SetToBuy(bool playerIsBuying, bool isBuyItem)
		{
			// Visible only when the row's side equals the player's mode, for example a buy row
			// while buying.
			SetActive((isBuyItem == playerIsBuying));
		}

		public string ReturnCost()
		{
			return Cost.text;
		}

		public void UpdateCost(bool buy, int basePrice)
		{
			// Here buy=true gives a "+ " prefix. The total is basePrice times the displayed
			// quantity: 15 × 3 gives 45. Int32.Parse throws if the quantity text is empty or not a
			// number.
			string text = (buy ? "+ " : "- ") + QUAD;
			Cost.text = text + (basePrice * Int32.Parse(QuantityOfItems.text));
		}

		public void UpdateQuantityIfActive(int newAmount, bool buy)
		{
			// Hidden rows are left untouched.
			if (isActiveAndEnabled)
			{
				QuantityPlayerOwnsText.text = newAmount.ToString();
				if (!buy)
				{
					int quantityOnPresenter = ReturnQuantity();
					// For selling, the button is enabled only when the player owns at least the
					// selected quantity; owning 2 with 3 selected disables it.
					Button.interactable = newAmount >= quantityOnPresenter;
				}
			}
		}

		public void SetBuySellButtonInteractability(bool active)
		{
			Button.interactable = active;
		}

		public void AlterQuantity(int increaseValue, bool increase, 
			int basePrice, bool buy, int playersCurrentWealth)
		{
			if (isActiveAndEnabled)
			{
				int quantity = ReturnQuantity();
				// A decrease from 1 is ignored.
				if (quantity == 1 && !increase) return;
				if (increase)
				{
					quantity += increaseValue;
				}
				else
				{
					quantity -= increaseValue;
				}
				QuantityOfItems.text = quantity.ToString();
				UpdateCost(buy, basePrice);
			}
		}

		public int ReturnQuantity()
		{
			// Empty text reads as 0 instead of throwing.
			var quantity = string.IsNullOrEmpty(QuantityOfItems.text) ? 0 : Int32.Parse(QuantityOfItems.text);
			return quantity;
		}

		public override void Dispose()
		{
			// Disposing removes the whole row object from the scene.
			Destroy(gameObject);
		}
	}
}
