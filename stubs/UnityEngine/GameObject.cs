// Stand-in for the Unity engine: the GameObject tree. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        /// <summary>Every GameObject in a scene (assets such as loaded prefabs are not here).</summary>
        internal static readonly List<GameObject> Live = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        internal bool isAsset;
        internal Scene sceneValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            if (!asset) { sceneValue = SceneManager.SceneForNewObjects; Live.Add(this); }
            // Every object gets a RectTransform here, whereas in Unity a new GameObject has a
            // plain Transform and gets a RectTransform only when one is asked for.
            var t = new RectTransform();
            AttachComponent(t);
        }

        /// <summary>A GameObject outside every scene, as a prefab asset is: no life cycle runs on it.</summary>
        public static GameObject CreateAsset(string name) { return new GameObject(name, true); }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsLive => !isAsset && !destroyed && activeInHierarchy;

        public Scene scene
        {
            get { var root = transform.root.gameObject; return root.sceneValue; }
            // Unity's GameObject.scene has no setter; here, assigning it moves the object's whole
            // root tree to that scene.
            set { transform.root.gameObject.sceneValue = value; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            bool nowActive = activeInHierarchy;
            if (wasActive == nowActive || isAsset) return;
            if (nowActive) ActivateTree(); else DeactivateTree();
        }

        /// <summary>Runs Awake and OnEnable on what has become active in this tree.</summary>
        internal void ActivateTree()
        {
            if (isAsset || destroyed || !activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is Behaviour b) b.OnBecameActive();
            foreach (var child in transform.Children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            if (isAsset) return;
            foreach (var child in transform.Children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.DeactivateTree();
            foreach (var c in components.ToArray())
                if (c is Behaviour b) b.OnBecameInactive();
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectValue = this;
            c.name = name;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent need in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (need.m_Type0 != null && !need.m_Type0.IsAbstract && GetComponent(need.m_Type0) == null) AddComponent(need.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            // Unlike Unity, which leaves a new component's unassigned object reference fields
            // null, this stub fills unassigned serialized fields with blank child objects or blank
            // instances.
            BlankReferences.Fill(c);
            if (c is Behaviour b && IsLive) b.OnBecameActive();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            Collect(this, type, includeInactive, result);
            return result.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.Children) Collect(child.gameObject, type, includeInactive, result);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                var root = Live.FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                var found = root?.transform.Find(string.Join("/", parts.Skip(1)));
                return parts.Length == 1 ? root : found?.gameObject;
            }
            return Live.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            var t = copy.transform;
            source.transform.CopyLocalTo(t);
            map[source.transform] = t;
            foreach (var c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                var cc = (Component)c.MemberwiseCloneObject();
                cc.ResetForClone();
                FreshUnserializedFields(cc);
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.Children.ToList())
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(t, false);
            }
            copy.MakeLive();
            return copy;
        }

        /// <summary>
        /// The engine copies only what it serializes: a copy of one of the game's components gets its fields that are not
        /// serialized (private, readonly, [NonSerialized]) as a new instance has them, not the original's (a subject, a list).
        /// </summary>
        static void FreshUnserializedFields(Component clone)
        {
            var type = clone.GetType();
            if (type.Assembly == typeof(GameObject).Assembly || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return;
            var serialized = new HashSet<System.Reflection.FieldInfo>(SerializedFields.Of(type));
            object fresh = null;
            foreach (var field in SerializedFields.AllFields(type))
            {
                if (serialized.Contains(field) || field.DeclaringType.Assembly == typeof(GameObject).Assembly) continue;
                if (fresh == null) fresh = Activator.CreateInstance(type, true);
                field.SetValue(clone, field.GetValue(fresh));
            }
        }

        /// <summary>Brings an asset copy into the scene being built (life cycle not yet run).</summary>
        void MakeLive()
        {
            if (!isAsset) return;
            isAsset = false;
            sceneValue = SceneManager.SceneForNewObjects;
            Live.Add(this);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (var child in transform.Children.ToList()) child.gameObject.DestroyTree();
            if (IsLive) DeactivateTree();
            foreach (var c in components.ToArray()) c.DestroyComponent(false);
            destroyed = true;
            transform.SetParent(null, false);
            Live.Remove(this);
        }
    }
}
