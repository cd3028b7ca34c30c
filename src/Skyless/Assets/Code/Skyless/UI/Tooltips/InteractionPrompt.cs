/*
 * Wraps one interaction prompt presenter and forwards show, hide and lock calls to it. The
 * presenter is built by InteractionPromptFactory from a Resources prefab, under the UI director's
 * Interaction root. The possession overload of Show first destroys the previous batch of status
 * presenters. It then builds a fresh batch under the presenter's requirement root, one per
 * possession. Init also subscribes to the game state, so the prompt's UI object is hidden whenever
 * a return to the title screen is signalled.
 */
namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
    using System;
    using System.Collections.Generic;
    using Candlelight.UI;
    using global::Priderel.Presentation.PresentationData;
    using Game.Services;
    using Interfaces;
    using Presenters.Generic;
    using Presenters.Generic.Qualities;
    using UniRx;
    using UnityEngine;
    using Zenject;

    public class InteractionPrompt : IInteractionPrompt
    {
        private readonly IUIDirector _uiDirector;
        private readonly InteractionPromptFactory _interactionFactory;
        private readonly IGameState _gameState;
        private readonly IPresenterFactory<IStatusWithWords> _statusFactory;
        /// <summary>
        /// Set by Init, which the constructor calls. Every other method dereferences it without a
        /// check.
        /// </summary>
        private IInteractionPromptPresenter _interaction;
        /// <summary>
        /// Status presenters created by the last possession Show. This class owns them and destroys
        /// them before building the next batch.
        /// </summary>
        private List<IStatusWithWords> _qualityPresentors = new List<IStatusWithWords>();
        private IList<IDisposable> _disposables = new List<IDisposable>();

        public InteractionPrompt(IUIDirector uiDirector, InteractionPromptFactory interactionFactory, IGameState gameState, IPresenterFactory<IStatusWithWords> StatusFactory)
        {
            _uiDirector = uiDirector;
            _interactionFactory = interactionFactory;
            _gameState = gameState;
            _statusFactory = StatusFactory;

            Init();
        }

        /// <summary>
        /// On the first call this creates the presenter. On later calls it re-shows the existing UI
        /// object instead. Each call adds another title-screen subscription, so repeated calls hide
        /// the object once per subscription.
        /// </summary>
        public void Init()
        {
            if (_interaction != null)
            {
                ShowInteractionPromptUIObject();
            }
            else
            {
                _interaction = _interactionFactory.Create(_uiDirector.Interaction);
            }

            // Where(x => x) passes only true values, so leaving the title-screen state never
            // re-shows the prompt.
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => { this.HideInteractionPromptUIObject(); }));
        }

        public void Show(string content)
        {
            this._interaction.Show(content, false);
        }

        public void Hide()
        {
            this._interaction.Hide();
        }

        public void HideInteractionPromptUIObject()
        {
            this._interaction.HideInteractionUIObject();
        }

        public void ShowInteractionPromptUIObject()
        {
            this._interaction.ShowInteractionUIObject();
        }

        /// <summary>
        /// Example: three possessions produce three new presenters and Show(content, true). An
        /// empty list still clears the old presenters and then calls Show(content, false).
        /// </summary>
        public void Show(string content, List<PossessionPresentation> possessionPresentations)
        {
            foreach (IStatusWithWords statusWords in _qualityPresentors)
            {
                statusWords.Destroy();
            }
            _qualityPresentors.Clear();

            foreach (PossessionPresentation possessionPresentation in possessionPresentations)
            {
                IStatusWithWords wordPresenter = _statusFactory.Create(this._interaction.RequirementRoot(), string.Empty);
                this._qualityPresentors.Add(wordPresenter);
                wordPresenter.Setup(possessionPresentation, false);
            }

            // The flag is true only when at least one requirement presenter was built.
            this._interaction.Show(content, possessionPresentations.Count != 0);
        }

        public void SetLocked(bool locked)
        {
            this._interaction.SetLocked(locked);
        }
    }

    /// <summary>
    /// Creates prompt presenters from the prefab at _prefabPath.
    /// </summary>
    public class InteractionPromptFactory : Factory<InteractionPromptPresenter>
    {
        private readonly DiContainer _diContainer;
        private const string _prefabPath = "Prefabs/UI/Views/Generic/InteractionPrompt";

        public InteractionPromptFactory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public InteractionPromptPresenter Create(RectTransform parent)
        {
            // The prefab is loaded on every Create. Resources.Load returns null if no asset of
            // this type exists at the path.
            InteractionPromptPresenter prefab = Resources.Load<InteractionPromptPresenter>(_prefabPath);
            // Instantiating through the Zenject container parents the copy under parent and
            // injects its dependencies.
            return _diContainer.InstantiatePrefabForComponent<InteractionPromptPresenter>(prefab, parent);
        }
    }
}
