using System;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    /// <summary>
    /// Base of every view component: it knows the prefab it is loaded from, and it shows, hides
    /// and removes its own view object.
    /// </summary>
    public abstract class Presenter : MonoBehaviour, IPresenter
    {
        [Inject]
        private DiContainer _container;

        private ITooltip _tooltip;
        private ISFXService _sound;
        private ITooltipHelper _tooltipHelper;

        /// <summary>
        /// Found when first used rather than injected, so the tooltip's own view (a presenter too)
        /// can be made while the tooltip is being built.
        /// </summary>
        protected ITooltip Tooltip
        {
            get { return _tooltip ?? (_tooltip = _container.Resolve<ITooltip>()); }
        }

        /// <summary>
        /// The sound effects service, for views that play their own sounds.
        /// </summary>
        protected ISFXService Sound
        {
            get { return _sound ?? (_sound = _container.Resolve<ISFXService>()); }
        }

        /// <summary>
        /// Tooltip text for qualities and possessions, found when first used like Tooltip.
        /// </summary>
        protected ITooltipHelper TooltipHelper
        {
            get { return _tooltipHelper ?? (_tooltipHelper = _container.Resolve<ITooltipHelper>()); }
        }

        protected ISFXService AudioManager
        {
            get { return Sound; }
        }

        /// <summary>
        /// The UI sound player the scene registered.
        /// </summary>
        protected UiSoundBehaviour GameBehaviour
        {
            get { return ServiceLocator.AudioController; }
        }

        public abstract string PrefabPath { get; }

        public RectTransform Trans
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public virtual void Destroy()
        {
            if (this != null)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Disposing a presenter removes its view.
        /// </summary>
        public virtual void Dispose()
        {
            Destroy();
        }

        /// <summary>
        /// Gives gamepad focus to the given button; presenters with their own first selection
        /// override this.
        /// </summary>
        public virtual void HandleActivation(Button randomBtn)
        {
            if (randomBtn != null && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(randomBtn.gameObject);
            }
        }

        public virtual void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            HandleActivation(randomBtn);
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// The prefab path a presenter class declares, read without creating its view.
        /// </summary>
        public static string PrefabPathOf(Type presenterType)
        {
            var presenter = (Presenter)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(presenterType);
            return presenter.PrefabPath;
        }
    }
}
