/*
 * Instantiates prefabs through the Zenject container, so the new objects get their dependencies
 * injected, and returns the requested component T from each one.
 */
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class Instantiator : IInstantiator
    {
        private readonly DiContainer _container;

        public Instantiator(DiContainer container)
        {
            _container = container;
        }

        public T Instantiate<T>(Transform parent, GameObject prefab) where T : Component
        {
            return _container.InstantiatePrefabForComponent<T>(prefab, parent);
        }

        public T Instantiate<T>(GameObject prefab) where T : Component
        {
            return _container.InstantiatePrefabForComponent<T>(prefab);
        }

        public T Instantiate<T>(Transform parent, string prefabPath) where T : Component
        {
            // The as cast yields null when nothing loads at the path or the asset is not a
            // GameObject, and that null is passed on to the container.
            GameObject prefab = Resources.Load(prefabPath) as GameObject;
            return Instantiate<T>(parent, prefab);
        }
    }
}
