// Stand-in for Zenject (Zenject.Internal): finds what the container fills in a type: its constructor and [Inject] members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject.Internal
{
    internal class InjectableInfo
    {
        public Type MemberType;
        public object Id;
        public bool Optional;
        public string Name;
        public bool HasDefault;
        public object DefaultValue;
        public Action<object, object> Setter;
    }

    internal class InjectTypeInfo
    {
        public Type Type;
        public ConstructorInfo Constructor;
        public InjectableInfo[] ConstructorParams = new InjectableInfo[0];
        public InjectableInfo[] Members;
        public List<(MethodInfo method, InjectableInfo[] args)> Methods;
    }

    internal static class TypeAnalyzer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, InjectTypeInfo> cache = new Dictionary<Type, InjectTypeInfo>();

        public static InjectTypeInfo Get(Type type)
        {
            if (cache.TryGetValue(type, out var info)) return info;
            info = new InjectTypeInfo { Type = type, Members = new InjectableInfo[0], Methods = new List<(MethodInfo, InjectableInfo[])>() };
            var members = new List<InjectableInfo>();
            // Base classes first, as their members are filled before the derived ones'.
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    var a = f.GetCustomAttribute<InjectAttribute>(true);
                    if (a == null) continue;
                    var field = f;
                    members.Add(new InjectableInfo { MemberType = f.FieldType, Id = a.Id, Optional = a.Optional, Name = f.Name, Setter = (o, v) => field.SetValue(o, v) });
                }
                foreach (var p in t.GetProperties(Declared))
                {
                    var a = p.GetCustomAttribute<InjectAttribute>(true);
                    if (a == null) continue;
                    members.Add(new InjectableInfo { MemberType = p.PropertyType, Id = a.Id, Optional = a.Optional, Name = p.Name, Setter = PropertySetter(t, p) });
                }
                foreach (var m in t.GetMethods(Declared))
                    if (m.IsDefined(typeof(InjectAttribute), true))
                        info.Methods.Add((m, m.GetParameters().Select(Param).ToArray()));
            }
            info.Members = members.ToArray();
            if (!type.IsAbstract && !typeof(UnityEngine.Component).IsAssignableFrom(type))
            {
                info.Constructor = ChooseConstructor(type);
                if (info.Constructor != null) info.ConstructorParams = info.Constructor.GetParameters().Select(Param).ToArray();
            }
            return cache[type] = info;
        }

        static Action<object, object> PropertySetter(Type owner, PropertyInfo p)
        {
            var set = p.GetSetMethod(true);
            if (set != null) return (o, v) => set.Invoke(o, new[] { v });
            var backing = owner.GetField("<" + p.Name + ">k__BackingField", Declared);
            if (backing == null) throw new ZenjectException("Cannot inject property '" + owner.Name + "." + p.Name + "': it has no setter.");
            return (o, v) => backing.SetValue(o, v);
        }

        static InjectableInfo Param(ParameterInfo p)
        {
            var a = p.GetCustomAttribute<InjectAttribute>(true);
            return new InjectableInfo
            {
                MemberType = p.ParameterType, Id = a?.Id, Name = p.Name,
                Optional = (a?.Optional ?? false) || p.HasDefaultValue,
                HasDefault = p.HasDefaultValue, DefaultValue = p.HasDefaultValue ? p.DefaultValue : null
            };
        }

        /// <summary>The constructor marked [Inject], else the only public one, else the public one with the fewest parameters.</summary>
        static ConstructorInfo ChooseConstructor(Type type)
        {
            var all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var marked = all.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true));
            if (marked != null) return marked;
            var pub = all.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).ToArray();
            if (pub.Length > 0) return pub[0];
            return all.FirstOrDefault(c => c.GetParameters().Length == 0);
        }
    }
}
