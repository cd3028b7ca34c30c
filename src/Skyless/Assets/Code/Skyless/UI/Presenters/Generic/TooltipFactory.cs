/*
 * Loads the tooltip view from Resources and instantiates it through the container under the given
 * parent, so the view's injected fields are filled as it is made.
 */
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Makes tooltip views through the container, so their injected fields are filled.
    /// </summary>
    public class TooltipFactory : Factory<TooltipPresenter>
    {
        private const string _prefabPath = "Prefabs/UI/Views/Generic/Tooltip";
        private readonly DiContainer _diContainer;

        public TooltipFactory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public TooltipPresenter Create(Transform parent)
        {
            var prefab = Resources.Load<TooltipPresenter>(_prefabPath);
            // Each call loads the prefab and makes a new tooltip; nothing here keeps the prefab or
            // the views it made.
            return _diContainer.InstantiatePrefabForComponent<TooltipPresenter>(prefab, parent);
        }
    }
}
