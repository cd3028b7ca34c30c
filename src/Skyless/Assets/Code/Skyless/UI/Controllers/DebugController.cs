using System;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Debug;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The play-test date screen: a number field with set, plus and minus buttons over the Date quality.
    /// </summary>
    public class DebugController : Controller, IDebugController
    {
        private readonly IPresenterFactory<IDebugDateAdjuster> _dateFactory;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private IDebugDateAdjuster _dateAdjuster;

        public DebugController(IPresenterFactory<IDebugDateAdjuster> dateFactory, ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider, IGameState gameState)
        {
            _dateFactory = dateFactory;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
        }

        public bool IsOpen
        {
            get { return _dateAdjuster != null; }
        }

        public void Toggle()
        {
            if (IsOpen)
            {
                Close();
                return;
            }
            if (_characterService.CurrentCharacter == null)
            {
                return;
            }
            _dateAdjuster = _dateFactory.Create(Director.Modal, string.Empty);
            _dateAdjuster.Initialize();
            // The buttons are the view's own; the interface only reads the number typed.
            var view = _dateAdjuster.Trans.GetComponent<DebugDateAdjuster>();
            view.Set.Subscribe(x => SetTypedDate()).AddTo(_disposables);
            view.Plus.Subscribe(x => SetDate(CurrentDate() + 1)).AddTo(_disposables);
            view.Minus.Subscribe(x => SetDate(CurrentDate() - 1)).AddTo(_disposables);
            _gameState.InDebugScreen = true;
        }

        private void SetTypedDate()
        {
            int date;
            if (int.TryParse(_dateAdjuster.Trans.GetComponent<DebugDateAdjuster>().inputField.text, out date))
            {
                SetDate(_dateAdjuster.GetLevelWanted());
            }
        }

        private int CurrentDate()
        {
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date());
        }

        private void SetDate(int date)
        {
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Date(), date < 0 ? 0 : date);
        }

        private void Close()
        {
            _disposables.Clear();
            _dateAdjuster.Destroy();
            _dateAdjuster = null;
            _gameState.InDebugScreen = false;
        }
    }
}
