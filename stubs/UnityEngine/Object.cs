// Stand-in for the Unity engine (UnityEngine.Object): plain objects, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public partial class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName;
        /// <summary>An object's name; a component's is its GameObject's, as in the engine.</summary>
        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : objectName; }
            set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else objectName = value; }
        }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>Makes a copy of an object: a GameObject (or a component's GameObject) with all its children and components.</summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Clone(original, parent, instantiateInWorldSpace); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Clone(original, parent, true, position, rotation);
            return copy;
        }

        static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position = null, Quaternion? rotation = null)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                // MemberwiseClone copies every field, including id, so the copy returns the
                // original's GetInstanceID and hash code and shares its list and array fields;
                // Unity gives each copy its own instance ID and copies serialized data.
                var plain = (Object)original.MemberwiseCloneObject();
                plain.name = original.name + "(Clone)";
                return plain;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.CloneTree(sourceRoot, map);
            copy.name = sourceRoot.name + "(Clone)";
            copy.transform.SetParent(parent, worldSpace);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var clone in map.Values.OfType<Component>()) RemapReferences(clone, map);
            copy.ActivateTree();
            return map[original];
        }

        internal object MemberwiseCloneObject() { return MemberwiseClone(); }

        static void RemapReferences(Component clone, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields.AllFields(clone.GetType()))
            {
                var value = field.GetValue(clone);
                if (value is Object o)
                {
                    if (!ReferenceEquals(o, null) && map.TryGetValue(o, out var mapped)) field.SetValue(clone, mapped);
                }
                else if (value is IList list && !(value is string))
                {
                    // Only fields holding an Object, or an array or list of them, are remapped;
                    // Objects inside nested serializable classes keep pointing at the original
                    // hierarchy, while Unity remaps those too.
                    var elementType = value.GetType().IsArray ? value.GetType().GetElementType() : value.GetType().GetGenericArguments().FirstOrDefault();
                    if (elementType == null || !typeof(Object).IsAssignableFrom(elementType)) continue;
                    IList copy = value.GetType().IsArray ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                    for (int i = 0; i < copy.Count; i++)
                        if (copy[i] is Object item && map.TryGetValue(item, out var m)) copy[i] = m;
                    field.SetValue(clone, copy);
                }
            }
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { EngineLoop.DestroyLater(obj, t); return; }
            EngineLoop.DestroyAtEndOfFrame(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child moves its whole root hierarchy into the kept scene; Unity accepts only root
            // GameObjects and logs a warning otherwise.
            if (go != null) go.transform.root.gameObject.scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only an exact GameObject type lists GameObjects; asking for Object returns just
            // their components, while Unity also returns the GameObjects.
            return GameObject.Live.Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType).Cast<Object>())
                .ToArray();
        }
    }

    /// <summary>Which fields of a component the engine serializes: public ones and those marked [SerializeField].</summary>
    public static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> all = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] AllFields(Type type)
        {
            if (all.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return all[type] = list.ToArray();
        }

        public static FieldInfo[] Of(Type type)
        {
            if (serialized.TryGetValue(type, out var fields)) return fields;
            return serialized[type] = AllFields(type)
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), true)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                .ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
