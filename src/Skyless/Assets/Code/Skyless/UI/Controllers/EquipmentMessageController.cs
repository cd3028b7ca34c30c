/*
 * Shows a modal message that lists equipment qualities and waits for the player to close it. Basic
 * stores the slot list and builds the message. The message has one icon-and-name entry per slot
 * and a single Close button, and Basic marks the game as in a modal. Clicking Close runs
 * ActionThenClose, which hands the stored list to the caller's callback and undoes the modal
 * state.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class EquipmentMessageController : IEquipmentMessageController
	{
		private readonly IPresenterFactory<IEquipmentMessagePresenter> _messageFactory;
		private readonly IPresenterFactory<IRemovedEquipmentPresenter> _equipmentFactory;
		private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
		private readonly IRuntimeInputHandler _runtimeInputHandler;
		private readonly IQualityRepository _qualityRepository;
		private readonly IGameState _gameState;
		private readonly IUIDirector _director;
		private IEquipmentMessagePresenter _equipmentMessagePres;

		/// <summary>
		/// Shared by Basic and ActionThenClose. A second Basic call before the first message closes
		/// overwrites it, so the first message's callback then receives the newer list.
		/// </summary>
		List<Slot>_qualitiesToBeRemoved;

		public EquipmentMessageController(IPresenterFactory<IEquipmentMessagePresenter> messageFactory,
			IPresenterFactory<IRemovedEquipmentPresenter> equipmentFactory,
			IPresenterFactory<IMenuButtonPresenter> buttonFactory,
			IQualityRepository qualityRepository,
			IGameState gameState,
			IUIDirector director, IRuntimeInputHandler runtimeInputHandler)
		{
			_messageFactory = messageFactory;
			_equipmentFactory = equipmentFactory;
			_buttonFactory = buttonFactory;
			_qualityRepository = qualityRepository;
			_gameState = gameState;
			_director = director;
			_runtimeInputHandler = runtimeInputHandler;
		}

		public void Basic(string title, string message, Action<List<Slot>> callBack, List<Slot> qualityList)
		{
			_qualitiesToBeRemoved = qualityList;
			var messagePresenter = _messageFactory.Create(_director.Modal, string.Empty);
			messagePresenter.Init(title, message);
			foreach (var slot in qualityList)
			{
				// Each slot's EquipmentQualityId is looked up to get the image and name shown in
				// the equipment container.
				var quality = _qualityRepository.Get(slot.EquipmentQualityId);
				var icon = ImageHelper.GetIcon(quality.Image, IconSize.Small);
				_equipmentFactory.Create(messagePresenter.EquipmentContainer(), string.Empty)
					.Init(icon, quality.Name);
			}

			var button = _buttonFactory.Create(messagePresenter.ButtonContainer(), string.Empty);
			button.ButtonText = "Close";
			button.WhenClickButton.Subscribe(x =>
				{
					ActionThenClose(callBack, messagePresenter);
				});
			// Navigation is a struct, so it is copied, changed and assigned back. Mode None keeps
			// automatic navigation from moving off the Close button, which is then passed to
			// AlertBoxSelection.
			var nav = button.Button.navigation;
			nav.mode = Navigation.Mode.None;
			button.Button.navigation = nav;
			_runtimeInputHandler.AlertBoxSelection(button.Button.gameObject);
			_gameState.InModal = true;
		}

		void ActionThenClose(Action<List<Slot>> actionToExecute,
			IEquipmentMessagePresenter equipmentMessagePresenter)
		{
			// The callback runs before InModal is cleared and the presenter is closed.
			actionToExecute.Invoke(_qualitiesToBeRemoved);
			_gameState.InModal = false;
			equipmentMessagePresenter.Close();
			_runtimeInputHandler.AlertBoxClosed();
		}
	}
}
