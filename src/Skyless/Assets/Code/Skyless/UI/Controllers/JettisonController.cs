/*
 * Shows the goods in the hold as one button per unit inside a modal, and counts per quality how
 * many units are marked for jettison. Each click changes that count by one through Move, then
 * Redraw rebuilds every button from the character's possessions and the counts. The dictionary is
 * therefore the only state kept between redraws. Confirm removes the marked units from the
 * character and closes. Opening sets the jettison-modal flag and pauses the game; Close clears the
 * flag and unpauses only when the Director has no panels left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Jettison;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The jettison dialog: each unit of goods in the hold is a button that moves it to the jettison pile (and
    /// back); confirming throws the pile overboard. Cancel is only allowed while the cargo fits the hold.
    /// </summary>
    public class JettisonController : Controller, IJettisonController
    {
        private readonly IPresenterFactory<IJettisonPresenter> _jettisonFactory;
        private readonly IPresenterFactory<IThingPossessionPresenter> _itemFactory;
        private readonly ICharacterService _characterService;
        private readonly IQualityRepository _qualityRepository;
        private readonly IGameState _gameState;
        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        /// <summary>
        /// Quality id to number of units marked; an id is removed rather than kept at zero or
        /// below.
        /// </summary>
        private readonly Dictionary<int, int> _toJettison = new Dictionary<int, int>();
        private readonly List<IPresenter> _itemPresenters = new List<IPresenter>();
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private IJettisonPresenter _presenter;
        /// <summary>
        /// _hold and _occupiedHold are the figures passed to OpenJettison and are not read again
        /// from the character while the dialog is open.
        /// </summary>
        private int _hold;
        private int _occupiedHold;

        public JettisonController(IPresenterFactory<IJettisonPresenter> jettisonFactory,
            IPresenterFactory<IThingPossessionPresenter> itemFactory, ICharacterService characterService,
            IQualityRepository qualityRepository,
            IGameState gameState, IUIRedrawService redrawService, IRuntimeInputHandler runtimeInputHandler)
        {
            _jettisonFactory = jettisonFactory;
            _itemFactory = itemFactory;
            _characterService = characterService;
            _qualityRepository = qualityRepository;
            _gameState = gameState;
            _redrawService = redrawService;
            _runtimeInputHandler = runtimeInputHandler;
        }

        public void OpenJettison(int hold, int occupiedHold)
        {
            // An open dialog is closed first, so its subscriptions and item presenters are not
            // left alongside the new ones.
            if (_presenter != null)
            {
                Close();
            }
            _hold = hold;
            _occupiedHold = occupiedHold;
            _toJettison.Clear();
            _presenter = _jettisonFactory.Create(Director.Modal, string.Empty);
            _presenter.Initialise(hold, occupiedHold <= hold);
            _presenter.ConfirmJettison.Subscribe(x => Confirm()).AddTo(_disposables);
            _presenter.CancelJettison.Subscribe(x => Close()).AddTo(_disposables);
            _gameState.InJettisonModal.Value = true;
            // Force-notify makes subscribers see the pause even when GamePaused was already true.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            Redraw();
        }

        public void CloseForEngineProblems()
        {
            if (_presenter != null)
            {
                Close();
            }
        }

        private void Redraw()
        {
            _itemPresenters.ForEach(x => x.Destroy());
            _itemPresenters.Clear();
            foreach (var possession in _characterService.GetPossessionsForCategories(Category.Goods))
            {
                int dumped;
                _toJettison.TryGetValue(possession.QualityId, out dumped);
                // A quality at level 5 with 2 marked gives 3 hold buttons that add one to the mark
                // and 2 jettison buttons that take one off.
                for (var i = 0; i < possession.Level - dumped; i++)
                {
                    AddItem(possession, _presenter.Hold, 1);
                }
                for (var i = 0; i < dumped; i++)
                {
                    AddItem(possession, _presenter.Jettison, -1);
                }
            }
            var dumpedCount = _toJettison.Values.Sum();
            // With 13 occupied at opening and 2 units marked in all, the presenter shows 11.
            _presenter.OccupiedHold = _occupiedHold - dumpedCount;
            _presenter.UpdateCanCancel(_hold, _occupiedHold);
            var first = _itemPresenters.OfType<IThingPossessionPresenter>().FirstOrDefault();
            // With no goods left to show, selection falls to the Confirm button.
            _runtimeInputHandler.SetFirstSelected(first != null ? first.Button.gameObject : _presenter.Confirm.gameObject);
        }

        private void AddItem(PossessionPresentation possession, UnityEngine.RectTransform container, int change)
        {
            var presenter = _itemFactory.Create(container, string.Empty);
            // The third argument to Init is true only for buttons on the jettison side.
            presenter.Init(possession, true, change < 0);
            // Copied into a local so each button's closure keeps its own quality id.
            var qualityId = possession.QualityId;
            presenter.SetButton(() => Move(qualityId, change));
            _itemPresenters.Add(presenter);
        }

        private void Move(int qualityId, int change)
        {
            int dumped;
            _toJettison.TryGetValue(qualityId, out dumped);
            dumped += change;
            // Taking the last marked unit back gives 0, and the entry is removed.
            if (dumped <= 0)
            {
                _toJettison.Remove(qualityId);
            }
            else
            {
                _toJettison[qualityId] = dumped;
            }
            Redraw();
        }

        private void Confirm()
        {
            foreach (var pair in _toJettison)
            {
                // Each count is passed negated, so 2 marked units acquire -2 of that quality.
                _characterService.CurrentCharacter.AcquireQuality(_qualityRepository.Get(pair.Key), -pair.Value);
            }
            _toJettison.Clear();
            Close();
            _redrawService.UiRedraw();
        }

        /// <summary>
        /// Requires an open dialog: the public callers check _presenter, and Confirm and Cancel
        /// only fire through subscriptions that exist while it is open.
        /// </summary>
        private void Close()
        {
            _disposables.Clear();
            _itemPresenters.ForEach(x => x.Destroy());
            _itemPresenters.Clear();
            _presenter.Destroy();
            _presenter = null;
            _gameState.InJettisonModal.Value = false;
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }
    }
}
