using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The character progression screen: the four base stats, kept up to date while it is open. The game is
    /// paused and the footer's panels are held off while it shows.
    /// </summary>
    public class CharacterProgressionController : Controller, ICharacterProgressionController
    {
        private readonly IPresenterFactory<ICharacterProgressionPresenter> _progressionFactory;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _characterObservable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private ICharacterProgressionPresenter _presenter;
        private IFooterController _footer;

        public CharacterProgressionController(IPresenterFactory<ICharacterProgressionPresenter> progressionFactory,
            ICharacterService characterService, ICharacterObservable characterObservable,
            IWellKnownQualityProvider wellKnownQualityProvider, IGameState gameState,
            IRuntimeInputHandler runtimeInputHandler)
        {
            _progressionFactory = progressionFactory;
            _characterService = characterService;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _runtimeInputHandler = runtimeInputHandler;
        }

        public IFooterController Footer
        {
            get { return _footer; }
        }

        public void Toggle(IFooterController footer)
        {
            _footer = footer;
            if (_presenter != null)
            {
                Close();
                return;
            }
            _presenter = _progressionFactory.Create(Director.Modal, string.Empty);
            _presenter.Init(_wellKnownQualityProvider, Stat(_wellKnownQualityProvider.Iron()),
                Stat(_wellKnownQualityProvider.Mirrors()), Stat(_wellKnownQualityProvider.Veils()),
                Stat(_wellKnownQualityProvider.Hearts()));
            foreach (var stat in new[] { _wellKnownQualityProvider.Iron(), _wellKnownQualityProvider.Mirrors(),
                         _wellKnownQualityProvider.Veils(), _wellKnownQualityProvider.Hearts() })
            {
                _disposables.Add(_characterObservable.ObserveQualityChange(stat, x => UpdateStats()));
            }
            _gameState.InCharacterProgression.Value = true;
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _runtimeInputHandler.SetBackAction(Close);
        }

        /// <summary>
        /// The branches the current character may take: those whose quality requirements it meets.
        /// </summary>
        public IEnumerable<Branch> ReturnValidBranches(IEnumerable<Branch> eventBranches)
        {
            var character = _characterService.CurrentCharacter;
            return eventBranches.Where(x => x.OpenFor(character)).ToList();
        }

        private void UpdateStats()
        {
            if (_presenter != null)
            {
                _presenter.UpdateBaseStats(Stat(_wellKnownQualityProvider.Iron()), Stat(_wellKnownQualityProvider.Mirrors()),
                    Stat(_wellKnownQualityProvider.Veils()), Stat(_wellKnownQualityProvider.Hearts()));
            }
        }

        private int Stat(Quality quality)
        {
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(quality);
        }

        private void Close()
        {
            if (_presenter == null)
            {
                return;
            }
            _disposables.Clear();
            _presenter.Destroy();
            _presenter = null;
            _gameState.InCharacterProgression.Value = false;
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
            _runtimeInputHandler.ClearBackAction();
        }
    }
}
