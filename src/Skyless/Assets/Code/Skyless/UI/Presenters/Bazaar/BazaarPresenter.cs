/*
 * Bazaar panel view. It shows a title, a description and the player's currency, exposes containers
 * for item cards and the decline option, and holds the AcceptingProspect flag that item cards read
 * and set.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ModestTree;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
	public class BazaarPresenter : Presenter, IBazaarPresenter
	{
		#region Unity Hookups
		public HyperText Title;
		public HyperText Description;
		public HyperText CurrencyText;
		public RectTransform Container;
		public RectTransform DeclineContainer;
		#endregion

		#region Interface Properties

		/// <summary>
		/// Auto-property starting as false; BazaarItemPresenter sets it to block a second
		/// acceptance while one is running.
		/// </summary>
		bool IBazaarPresenter.AcceptingProspect { get; set; }
		RectTransform IBazaarPresenter.Container { get { return Container; } }
		RectTransform IBazaarPresenter.DeclineContainer { get { return DeclineContainer; } }
		#endregion



		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Bazaar/Bazaar"; }
		}

		#region Public methods

		public void Initialize(string title,
			string description,
			int currency)
		{
			Title.text = title;
			Description.text = description;
			// Initialize and UpdateCurrency build the same label and currency-quad prefix, so a
			// change to one must be copied to the other.
			CurrencyText.text = "<b>金镑:</b> <quad class=\"currency\">" + currency; // (Currency)
		}

		public void UpdateCurrency(int currency)
		{
			CurrencyText.text = "<b>金镑:</b> <quad class=\"currency\">" + currency; // (Currency)
		}

		public void UpdateTitleAndDescription(string title, string description)
		{
			Title.text = title;
			Description.text = description;
		}
		#endregion
	}
}
