using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Factories
{
    /// <summary>
    /// Creates a presenter from its view under Resources (the presenter's PrefabPath, plus a
    /// suffix when the view has variants) through the container, so the view's components are
    /// injected before they wake.
    /// </summary>
    public class PresenterFactory<T> : IPresenterFactory<T> where T : class
    {
        private readonly DiContainer _container;
        private readonly string _presenterPrefabPath;

        public PresenterFactory(DiContainer container, string presenterPrefabPath)
        {
            _container = container;
            _presenterPrefabPath = presenterPrefabPath;
        }

        public T Create(Transform transform, string prefabSuffix = "")
        {
            string path = _presenterPrefabPath + (prefabSuffix ?? string.Empty);
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                throw new InvalidOperationException("No view at Resources/" + path + " for " + typeof(T).Name);
            }
            return _container.InstantiatePrefabForComponent<T>(prefab, transform);
        }

        public T Create(GameObject transform)
        {
            return Create(transform.transform);
        }
    }
}
