// Stand-in for the Unity engine: components, behaviours and the MonoBehaviour life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined just gives false here,
        /// whereas Unity reports an error for a tag not defined in the project.
        /// </summary>
        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        internal virtual void ResetForClone() { destroyed = false; }

        internal void DestroyComponent(bool remove = true)
        {
            if (destroyed) return;
            // Removing a Transform here destroys its whole GameObject tree; Unity does not allow a
            // Transform component to be destroyed on its own and logs an error instead.
            if (this is Transform && remove) { gameObject.DestroyTree(); return; }
            if (this is Behaviour b) b.OnDestroyed();
            destroyed = true;
            if (remove) gameObject.components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, started, onEnabled;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject == null || !gameObject.IsLive) return;
                if (value) OnBecameActive(); else if (onEnabled) { onEnabled = false; LifeCycle.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;

        internal override void ResetForClone() { base.ResetForClone(); awoken = started = onEnabled = false; }

        internal void OnBecameActive()
        {
            // While the host builds a scene, Awake waits until the whole scene exists (as in the engine).
            if (destroyed || !gameObject.IsLive || SceneManagement.SceneManager.IsBuilding(gameObject.scene)) return;
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Register(this);
                LifeCycle.Call(this, "Awake");
                if (destroyed || !gameObject.IsLive) return;
            }
            if (enabledValue && !onEnabled)
            {
                onEnabled = true;
                LifeCycle.Call(this, "OnEnable");
            }
        }

        internal void OnBecameInactive()
        {
            if (onEnabled) { onEnabled = false; LifeCycle.Call(this, "OnDisable"); }
            (this as MonoBehaviour)?.StopAllCoroutines();
        }

        internal void OnDestroyed()
        {
            if (onEnabled) { onEnabled = false; LifeCycle.Call(this, "OnDisable"); }
            (this as MonoBehaviour)?.StopAllCoroutines();
            if (awoken) LifeCycle.Call(this, "OnDestroy");
            EngineLoop.Unregister(this);
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal override void ResetForClone()
        {
            base.ResetForClone();
            typeof(MonoBehaviour).GetField(nameof(coroutines), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, new List<Coroutine>());
        }

        /// <summary>
        /// Only the IEnumerator overloads exist here; Unity's MonoBehaviour can also start and stop
        /// a coroutine by method name.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.Routine == routine) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }
    }

    /// <summary>Calls a behaviour's life-cycle messages (Awake, Start, Update...) by name, as the engine does.</summary>
    internal static class LifeCycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string message)
        {
            if (cache.TryGetValue((type, message), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return cache[(type, message)] = m;
        }

        internal static void Call(Behaviour b, string message)
        {
            var m = Find(b.GetType(), message);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, null);
                if (result is IEnumerator routine && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
