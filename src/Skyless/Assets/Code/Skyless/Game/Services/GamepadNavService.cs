/*
 * Builds the gamepad button-prompt strip inside a given container and keeps it shown only while a
 * gamepad is active, by watching GamepadActive on the shared game state. The setters change the
 * select, back and info objects and texts of the last created presenter. A separate D-pad
 * presenter is created and destroyed on request.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class GamepadNavService : IGamepadNavService
    {
        private List<System.IDisposable> _disposables = new List<System.IDisposable>();
		private readonly IPresenterFactory<IGamepadNavInfoPresenter> _gamepadNavPresenterFactory;
		private readonly IPresenterFactory<IDpadNavPresenter> _dpadNavPresenterFactory;
		private readonly IGameState _gameState;
        private IGamepadNavInfoPresenter _navButton;
		private IDpadNavPresenter _dpadNavPresenter;

        public GamepadNavService(IPresenterFactory<IGamepadNavInfoPresenter> gamepadNavPresenterFactory,
	        IPresenterFactory<IDpadNavPresenter> dpadNavPresenterFactory,
			IGameState gameState)
		{
            _gamepadNavPresenterFactory = gamepadNavPresenterFactory;
			_dpadNavPresenterFactory = dpadNavPresenterFactory;
            _gameState = gameState;
        }

        public void CreateGamepadNavInfo(Transform container, bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison, bool titleScreen)
        {
            _navButton = _gamepadNavPresenterFactory.Create(container, string.Empty);
            _navButton.Init(updown, leftright, alldirections, select, moreinfo, back, jettison, titleScreen);

            SetGamepadNavActivity();
            // Together, the two filtered subscriptions react to every change of GamepadActive.
            // Each call adds two more subscriptions and replaces _navButton. The older
            // subscriptions stay in _disposables and, because SetGamepadNavActivity reads the
            // field, act on the newest presenter.
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => SetGamepadNavActivity()));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => SetGamepadNavActivity()));
        }

		public void ToggleQuantity(bool visible)
		{
			if (_navButton != null)
			{
				_navButton.ToggleQuantity(visible);
			}
		}

		public void DisableSelectButton()
		{
			// When the presenter is a Unity object, Equals(null) also returns true once it has
			// been destroyed, so this skips presenters whose object is gone.
			if (_navButton != null && !_navButton.Equals(null))
			{
				_navButton.SelectObj.SetActive(false);
			}
		}
		public void DisableBackButton()
        {
			if (_navButton != null && !_navButton.Equals(null))
			{
				_navButton.BackObj.SetActive(false);
			}
		}
		public void SetInfoButtonVisibility(bool visible)
		{
			if (_navButton != null && !_navButton.Equals(null))
			{
				_navButton.InfoObj.SetActive(visible);
			}
		}
		
		public void SetSelectText(string text)
		{
			if (_navButton != null && !_navButton.Equals(null))
			{
				_navButton.SelectText.text = text;
			}
		}

		public void SetMoreInfoText(string text)
		{
			if (_navButton != null && !_navButton.Equals(null))
			{
				_navButton.MoreInfoText.text = text;
			}
		}

		public void SetBackText(string text)
		{
			if (_navButton != null && !_navButton.Equals(null))
			{
				_navButton.BackText.text = text;
			}
		}

		private void SetGamepadNavActivity()
        {
			// Has no plain null check, so it relies on CreateGamepadNavInfo having set _navButton
			// first; ReadyToAdjust is called after the strip is shown or hidden.
			if (!_navButton.Equals(null))
			{
				_navButton.Trans.gameObject.SetActive(_gameState.GamepadActive.Value);
				_navButton.ReadyToAdjust();
			}
        }

        public void CreateDpadNavInfo(RectTransform container)
        {
	        _dpadNavPresenter = _dpadNavPresenterFactory.Create(container, string.Empty);
	        _dpadNavPresenter.Init("隐藏/显示", "接口选择");
        }

        public void DestroyDpadNavInfo()
        {
	        // Needs CreateDpadNavInfo to have run first. Disposables are cleared before the
	        // presenter is destroyed, and the field still refers to the destroyed presenter
	        // afterwards.
	        _dpadNavPresenter.ClearDisposables();
	        _dpadNavPresenter.Destroy();
        }
    }
}
