// Stand-in for the Unity engine: what a scene or prefab would have wired into a component's fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Gives every unassigned serialized field of a component or GameObject type a blank child object named
    /// after the field, so that the views the code reaches (buttons, texts, containers) exist.
    /// </summary>
    public static class BlankReferences
    {
        const int MaxDepth = 6;
        [ThreadStatic] static int depth;

        public static void Fill(Component c)
        {
            if (depth >= MaxDepth) return;
            depth++;
            try
            {
                foreach (var field in SerializedFields.Of(c.GetType()))
                {
                    var type = field.FieldType;
                    if (field.GetValue(c) is Object existing && existing) continue;
                    // the engine's serializer never leaves a serialized list or array null: unassigned, it is empty
                    if (field.GetValue(c) == null && type.IsArray && type.GetArrayRank() == 1)
                        field.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                    else if (field.GetValue(c) == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(c, Activator.CreateInstance(type));
                    if (type == typeof(GameObject))
                        field.SetValue(c, Child(c, field.Name).gameObject);
                    else if (type == typeof(Transform) || type == typeof(RectTransform))
                        field.SetValue(c, Child(c, field.Name));
                    else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && HasDefaultConstructor(type))
                        field.SetValue(c, Child(c, field.Name).gameObject.AddComponent(type));
                    else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)
                             && !type.IsAbstract && HasDefaultConstructor(type))
                    {
                        var blank = (Object)Activator.CreateInstance(type, true);
                        blank.name = field.Name;
                        field.SetValue(c, blank);
                    }
                }
            }
            finally { depth--; }
        }

        static bool HasDefaultConstructor(Type t) { return t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null; }

        static Transform Child(Component owner, string name)
        {
            var child = new GameObject(name, owner.gameObject.isAsset);
            child.transform.SetParent(owner.transform, false);
            return child.transform;
        }
    }
}
