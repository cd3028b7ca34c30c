// Stand-in for Zenject: the factories' base, prefab factories and memory pools that make their items through the container.
using System;
using System.Collections.Generic;
using ModestTree;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>The base of the game's factories of <typeparamref name="TValue"/>, which make their items themselves.</summary>
    public class Factory<TValue> { }

    /// <summary>Copies a prefab (given, or loaded from Resources by path) through the container and returns its component.</summary>
    public class PrefabFactory<T>
    {
        [Inject] DiContainer container;

        public virtual T Create(Object prefab) { return container.InstantiatePrefabForComponent<T>(prefab); }

        public virtual T Create(string prefabResourcePath)
        {
            var prefab = Resources.Load<GameObject>(prefabResourcePath);
            if (prefab == null) throw new ZenjectException("Could not find prefab resource '" + prefabResourcePath + "' for PrefabFactory<" + typeof(T).Name + ">.");
            return Create(prefab);
        }
    }

    /// <summary>Keeps despawned items for reuse; makes new ones (as its BindMemoryPool statement says) when none is free.</summary>
    public class MemoryPool<TValue> : IItemMaker
    {
        readonly Stack<TValue> inactive = new Stack<TValue>();
        DiContainer container;
        Binding itemSource;

        public int NumActive { get; private set; }

        void IItemMaker.Setup(DiContainer c, Binding source)
        {
            container = c;
            itemSource = source;
        }

        TValue CreateNew()
        {
            if (container == null) throw new ZenjectException("Memory pool '" + GetType().Name + "' was not made by BindMemoryPool.");
            var item = (TValue)container.CreateItem(itemSource, typeof(TValue));
            OnCreated(item);
            return item;
        }

        public TValue Spawn()
        {
            var item = inactive.Count > 0 ? inactive.Pop() : CreateNew();
            NumActive++;
            OnSpawned(item);
            Reinitialize(item);
            return item;
        }

        public void Despawn(TValue item)
        {
            Assert.That(!inactive.Contains(item), "Tried to return an item to pool {0} twice", GetType().Name);
            NumActive--;
            inactive.Push(item);
            OnDespawned(item);
        }

        protected virtual void OnCreated(TValue item) { }
        protected virtual void OnSpawned(TValue item) { }
        protected virtual void OnDespawned(TValue item) { }
        protected virtual void Reinitialize(TValue item) { }
    }

    /// <summary>A pool of components whose game objects are active only while spawned.</summary>
    public class MonoMemoryPool<TValue> : MemoryPool<TValue> where TValue : Component
    {
        Transform originalParent;

        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
            originalParent = item.transform.parent;
        }

        protected override void OnSpawned(TValue item) { item.gameObject.SetActive(true); }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != originalParent) item.transform.SetParent(originalParent, false);
        }
    }
}
