// Stand-in for the Unity engine: data assets.
using System;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Names the instance after its type; Unity leaves the name empty.
            so.name = type.Name;
            return so;
        }
    }
}
