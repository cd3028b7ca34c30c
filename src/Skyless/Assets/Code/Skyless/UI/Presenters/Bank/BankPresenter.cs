/*
 * Bank panel view. It shows a name and description, exposes the bank and hold grids for other code
 * to fill, and draws a hold fill bar with a count label. After Initialise it follows GamepadActive
 * to show or hide the gamepad footer, but only while the bank interface is open. Its subscriptions
 * are kept in _disposables and disposed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bank
{
	public class BankPresenter :
		PanelPresenter,
		IBankPresenter
	{
		#region Dependencies

		[Inject]
		private IGameState _gameState;
		#endregion
		#region Unity Hookups

		public Button CloseButton;
		public Button JettisonButton;
		public HyperText Name;
		public HyperText Description;
		public GameObject GamepadNavButtons;
		public RectTransform BankGrid;
		public RectTransform HoldGrid;
		public Slider HoldBar;
		public HyperText HoldBarText;
		#endregion

		#region Private attributes
		/// <summary>
		/// Filled by Initialise; each call adds two more subscriptions.
		/// </summary>
		private IList<IDisposable> _disposables = new List<IDisposable>();
		private int _numberOfHoldItems;
		private int _currentMaxHold;
		#endregion

		#region Properties

		Button IBankPresenter.CloseButton {get { return CloseButton; } }
		Button IBankPresenter.JettisonButton {get { return JettisonButton; } }
		public override bool HasSecondary { get { return false; } }

		GameObject IBankPresenter.GamepadNavButtons { get { return GamepadNavButtons; } set { GamepadNavButtons = value; } }
		/// <summary>
		/// Setting either NumberOfHoldItems or CurrentMaxHold redraws the bar at once.
		/// </summary>
		public int NumberOfHoldItems { get { return _numberOfHoldItems; } set { _numberOfHoldItems = value; UpdateHoldPercentageBar(); } }
		public int CurrentMaxHold { get { return _currentMaxHold; } set { _currentMaxHold = value; UpdateHoldPercentageBar(); } }
		#endregion

		#region IBankPresenter implementation

		public RectTransform GetBankContainer()
		{
			return BankGrid;
		}

		public RectTransform GetHoldContainer()
		{
			return HoldGrid;
		}
		#endregion

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Bank/Bank"; }
		}

		#region Public methods

		public void Initialise(string name, string description)
		{
			Name.text = name;
			Description.text = description;
			// One subscription handles true and one handles false. Both call ToggleFooter, which
			// reads the current value, so together they react to every emitted value.
			_disposables.Add(_gameState.GamepadActive
				.Where(x => x == true)
				.Subscribe(y =>
				{
					ToggleFooter();
				}));

			_disposables.Add(_gameState.GamepadActive
				.Where(x => x == false)
				.Subscribe(y =>
				{
					ToggleFooter();
				}));
		}

		public override void OnDestroy()
		{
			_disposables.ForEach(x => x.Dispose());
			base.OnDestroy();
		}
		#endregion

		#region Private methods

		private void ToggleFooter()
		{
			// While the bank is closed, the footer is left as it is.
			if (_gameState.BankInterfaceOpen)
			{
				GamepadNavButtons.SetActive(
					_gameState.GamepadActive.Value);
			}
		}

		#endregion

		public void SetOccupiedHold(int current, int max)
		{
			// Each setter redraws the bar, so the second redraw has both new values.
			// SetOccupiedHold(3, 12) gives a bar value of 0.25 and the text "Hold: 3/12".
			CurrentMaxHold = max;
			NumberOfHoldItems = current;
		}


		public void UpdateHoldPercentageBar()
		{
			// An empty hold sets the bar to 0 without dividing.
			if (NumberOfHoldItems != 0)
			{
				HoldBar.value = (float)NumberOfHoldItems / (float)CurrentMaxHold;
			}
			else
			{
				HoldBar.value = 0.0f;
			}
			HoldBarText.text = "Hold: " + NumberOfHoldItems + "/" + CurrentMaxHold;
		}
	}
}
