// Stand-in for Zenject: the container. Keeps bind statements, builds objects with their dependencies, fills [Inject] members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject.Internal;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        readonly DiContainer parent;
        readonly List<Binding> bindings = new List<Binding>();
        readonly Dictionary<Type, List<Binding>> byContract = new Dictionary<Type, List<Binding>>();
        readonly Dictionary<(Type, object), object> singles = new Dictionary<(Type, object), object>();
        readonly List<object> injectQueue = new List<object>();

        /// <summary>What is being built right now, across containers, to catch circular dependencies.</summary>
        [ThreadStatic] static List<(Binding binding, Type type)> building;

        public DiContainer() { }
        public DiContainer(DiContainer parentContainer) { parent = parentContainer; }

        /// <summary>The context that runs this container (null for a bare container).</summary>
        internal Context Context;
        /// <summary>Where new game objects made by this container go (a project context keeps them under itself).</summary>
        internal Transform DefaultParent => Context is ProjectContext ? Context.transform : null;

        // ---- binding ----

        internal Binding AddBinding(IEnumerable<Type> contracts)
        {
            var b = new Binding(this);
            b.Contracts.AddRange(contracts);
            bindings.Add(b);
            foreach (var c in b.Contracts)
            {
                if (!byContract.TryGetValue(c, out var list)) byContract[c] = list = new List<Binding>();
                list.Add(b);
            }
            return b;
        }

        public BindingBuilder<T> Bind<T>() { return new BindingBuilder<T>(AddBinding(new[] { typeof(T) })); }
        public BindingBuilder<object> Bind(params Type[] contracts) { return new BindingBuilder<object>(AddBinding(contracts)); }

        public BindingBuilder<T> BindInterfacesAndSelfTo<T>() { return BindTo<T>(typeof(T).GetInterfaces().Concat(new[] { typeof(T) })); }
        BindingBuilder<T> BindTo<T>(IEnumerable<Type> contracts)
        {
            var b = AddBinding(contracts);
            b.Concretes = new List<Type> { typeof(T) };
            return new BindingBuilder<T>(b);
        }

        /// <summary>Binds the pool type; the From... calls say how the pool makes a new item.</summary>
        public BindingBuilder<TItem> BindMemoryPool<TItem, TPool>() where TPool : MemoryPool<TItem>
        {
            var b = AddBinding(new[] { typeof(TPool) });
            b.Scope = Scope.Cached;
            b.ItemSource = new Binding(this);
            b.ItemSource.Contracts.Add(typeof(TItem));
            return new BindingBuilder<TItem>(b, b.ItemSource);
        }

        /// <summary>The object is injected when the context starts (or when first given out, if sooner).</summary>
        public void QueueForInject(object instance)
        {
            if (!injectQueue.Contains(instance)) injectQueue.Add(instance);
        }

        internal void FlushInjectQueue()
        {
            while (injectQueue.Count > 0) Inject(injectQueue[0]);
        }

        /// <summary>Makes every NonLazy binding's object.</summary>
        internal void ResolveNonLazy()
        {
            foreach (var b in bindings.Where(b => b.NonLazy).ToList())
            foreach (var contract in b.Contracts.Take(1).Where(c => !c.IsGenericTypeDefinition))
            foreach (var concrete in b.ConcretesFor(contract))
                Provide(b, concrete, Root(contract, null, false));
        }

        // ---- resolving ----

        static InjectContext Root(Type type, object id, bool optional, DiContainer container = null)
        {
            return new InjectContext { Container = container, MemberType = type, Identifier = id, Optional = optional };
        }

        public T Resolve<T>() { return (T)Resolve(typeof(T)); }
        public object Resolve(Type type) { return Resolve(Root(type, null, false, this)); }

        internal object Resolve(InjectContext context)
        {
            return TryResolve(context, out var value) ? value : null;
        }

        /// <summary>Finds the one binding for the context's type here or in a parent; throws unless it is optional.</summary>
        internal bool TryResolve(InjectContext ctx, out object value)
        {
            value = null;
            var type = ctx.MemberType;
            if (type == typeof(DiContainer) && ctx.Identifier == null) { value = this; return true; }
            for (var c = this; c != null; c = c.parent)
            {
                var matches = c.Matches(type, ctx);
                if (matches.Count > 1)
                    throw new ZenjectException("Found multiple matches when only one was expected for type '" + Name(type) + "'" + Asker(ctx) + ": " + string.Join("; ", matches.Select(m => m.binding.ToString())));
                if (matches.Count == 1) { value = c.Provide(matches[0].binding, matches[0].type, ctx); return true; }
            }
            if (ElementType(type) is Type element)
            {
                var all = ResolveAll(ctx.For(element, ctx.Identifier, true, ctx.ObjectType, ctx.ObjectInstance, ctx.MemberName), false).ToList();
                value = MakeCollection(type, element, all);
                return true;
            }
            if (ctx.Optional) return false;
            throw new ZenjectException("Unable to resolve '" + Name(type) + "'" + (ctx.Identifier != null ? " with id '" + ctx.Identifier + "'" : "") + Asker(ctx) + ".");
        }

        static string Asker(InjectContext ctx)
        {
            if (ctx.ObjectType == null) return "";
            var graph = ctx.ObjectGraph();
            return " while injecting into '" + Name(ctx.ObjectType) + "." + ctx.MemberName + "'" + (graph.Contains("->") ? " (object graph: " + graph + ")" : "");
        }

        internal static string Name(Type t)
        {
            if (!t.IsGenericType) return t.Name;
            var n = t.Name.Substring(0, t.Name.IndexOf('`'));
            return n + "<" + string.Join(", ", t.GetGenericArguments().Select(Name)) + ">";
        }

        /// <summary>Every object bound to the context's type, here and (unless localOnly) in the parents.</summary>
        internal IEnumerable<object> ResolveAll(InjectContext ctx, bool localOnly)
        {
            var result = new List<object>();
            for (var c = this; c != null; c = localOnly ? null : c.parent)
                foreach (var m in c.Matches(ctx.MemberType, ctx))
                    result.Add(c.Provide(m.binding, m.type, ctx));
            return result;
        }

        List<(Binding binding, Type type)> Matches(Type type, InjectContext ctx)
        {
            var result = new List<(Binding, Type)>();
            Add(type);
            if (type.IsGenericType && !type.IsGenericTypeDefinition) Add(type.GetGenericTypeDefinition());
            return result;

            void Add(Type key)
            {
                // Any binding is skipped when the request carries an identifier, so in this stub a
                // resolve with an id, or an [Inject] member with an Id, never matches here and
                // falls to the collection, optional or error path; in Zenject a request with an id
                // matches the bindings made with that same id.
                if (!byContract.TryGetValue(key, out var list)) return;
                foreach (var b in list)
                    if (ctx.Identifier == null)
                        foreach (var concrete in b.ConcretesFor(type)) result.Add((b, concrete));
            }
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (!t.IsGenericType) return null;
            var def = t.GetGenericTypeDefinition();
            return def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>) || def == typeof(IReadOnlyList<>)
                   || def == typeof(ICollection<>) || def == typeof(IReadOnlyCollection<>) ? t.GetGenericArguments()[0] : null;
        }

        static object MakeCollection(Type type, Type element, List<object> items)
        {
            if (type.IsArray)
            {
                var array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (var item in items) list.Add(item);
            return list;
        }

        /// <summary>Gives the binding's object for a concrete type, keeping it as the binding's scope says.</summary>
        object Provide(Binding b, Type concrete, InjectContext ctx)
        {
            ctx.Container = this;
            if (b.Source == Source.Instance)
            {
                if (injectQueue.Contains(b.Instance)) Inject(b.Instance);
                return b.Instance;
            }
            switch (b.Scope)
            {
                case Scope.Single:
                    var key = (concrete, b.SourceKey);
                    if (singles.TryGetValue(key, out var single)) return single;
                    return Create(b, concrete, ctx, o => singles[key] = o);
                case Scope.Cached:
                    if (b.Cached.TryGetValue(concrete, out var cached)) return cached;
                    return Create(b, concrete, ctx, o => b.Cached[concrete] = o);
                default:
                    return Create(b, concrete, ctx, null);
            }
        }

        /// <summary>Makes a new object from a binding; <paramref name="keep"/> stores it before its members are filled.</summary>
        internal object Create(Binding b, Type concrete, InjectContext ctx, Action<object> keep)
        {
            if (building == null) building = new List<(Binding, Type)>();
            if (building.Any(e => e.binding == b && e.type == concrete))
                throw new ZenjectException("Circular dependency found: " + string.Join(" -> ", building.SkipWhile(e => e.binding != b || e.type != concrete).Select(e => Name(e.type)))
                                           + " -> " + Name(concrete) + Asker(ctx) + ".");
            building.Add((b, concrete));
            try
            {
                object result;
                switch (b.Source)
                {
                    case Source.Method:
                        result = b.Method(ctx);
                        break;
                    case Source.ComponentInHierarchy:
                        result = FindInHierarchy(concrete);
                        if (result == null && !ctx.Optional)
                            throw new ZenjectException("Could not find a component of type '" + Name(concrete) + "' in the scene hierarchy" + Asker(ctx) + ".");
                        break;
                    case Source.NewComponentOnNewGameObject:
                        result = InstantiateComponentOnNewGameObject(concrete, b, ctx, keep);
                        break;
                    default:
                        result = Instantiate(concrete, null, ctx, keep);
                        break;
                }
                if (result != null) keep?.Invoke(result);
                if (b.ItemSource != null && result is IItemMaker maker) maker.Setup(this, b.ItemSource);
                return result;
            }
            finally { building.RemoveAt(building.Count - 1); }
        }

        /// <summary>Makes an item for a pool from its item binding.</summary>
        internal object CreateItem(Binding itemSource, Type type)
        {
            var concrete = itemSource.ConcretesFor(type).First();
            return Create(itemSource, concrete, Root(type, null, false, this), null);
        }

        Object FindInHierarchy(Type type)
        {
            foreach (var root in ContextRoots())
            {
                var found = root.GetComponentsInChildren(type, true).FirstOrDefault();
                if (found != null) return found;
            }
            return null;
        }

        IEnumerable<GameObject> ContextRoots()
        {
            if (Context != null && !(Context is ProjectContext)) return Context.gameObject.scene.GetRootGameObjects();
            var roots = new List<GameObject>();
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
                roots.AddRange(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects());
            if (Context != null) roots.Insert(0, Context.transform.root.gameObject);
            return roots;
        }

        Transform GroupParent(Binding b)
        {
            if (b.GroupName == null) return DefaultParent;
            var under = DefaultParent;
            var existing = under != null ? under.Find(b.GroupName)
                : ContextRoots().FirstOrDefault(g => g.transform.parent == null && g.name == b.GroupName)?.transform;
            if (existing != null) return existing;
            var group = new GameObject(b.GroupName);
            group.transform.SetParent(under, false);
            return group.transform;
        }

        // ---- instantiating and injecting ----

        object Instantiate(Type type, IEnumerable<object> extraArgs, InjectContext ctx, Action<object> keep)
        {
            if (typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException("Cannot instantiate component '" + Name(type) + "' with new; bind it FromComponentInHierarchy, FromNewComponentOnNewGameObject or from a prefab" + Asker(ctx ?? Root(type, null, false)) + ".");
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
                throw new ZenjectException("Cannot instantiate abstract type '" + Name(type) + "'" + (ctx != null ? Asker(ctx) : "") + ".");
            var args = extraArgs?.ToList() ?? new List<object>();
            object instance;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) instance = ScriptableObject.CreateInstance(type);
            else
            {
                var info = TypeAnalyzer.Get(type);
                if (info.Constructor == null) throw new ZenjectException("Type '" + Name(type) + "' has no constructor the container can use.");
                var values = info.ConstructorParams.Select(p => Value(p, type, null, args, ctx)).ToArray();
                try { instance = info.Constructor.Invoke(values); }
                catch (System.Reflection.TargetInvocationException e) { throw new ZenjectException("Error while constructing '" + Name(type) + "': " + e.InnerException?.Message, e.InnerException ?? e); }
            }
            keep?.Invoke(instance);
            InjectMembers(instance, args, ctx);
            return instance;
        }

        /// <summary>Fills the object's [Inject] fields, properties and methods.</summary>
        public void Inject(object injectable) { Inject(injectable, null); }
        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null) throw new ZenjectException("Tried to inject into a null object.");
            InjectMembers(injectable, extraArgs?.ToList() ?? new List<object>(), null);
        }

        void InjectMembers(object target, List<object> args, InjectContext parentCtx)
        {
            injectQueue.Remove(target);
            var info = TypeAnalyzer.Get(target.GetType());
            foreach (var m in info.Members)
            {
                var value = Value(m, target.GetType(), target, args, parentCtx, out var found);
                if (found) m.Setter(target, value);
            }
            foreach (var (method, parameters) in info.Methods)
            {
                var values = parameters.Select(p => Value(p, target.GetType(), target, args, parentCtx)).ToArray();
                try { method.Invoke(target, values); }
                catch (System.Reflection.TargetInvocationException e) { throw new ZenjectException("Error in inject method '" + Name(target.GetType()) + "." + method.Name + "': " + e.InnerException?.Message, e.InnerException ?? e); }
            }
        }

        object Value(InjectableInfo p, Type objectType, object instance, List<object> args, InjectContext parentCtx)
        {
            var value = Value(p, objectType, instance, args, parentCtx, out var found);
            return found ? value : p.HasDefault ? p.DefaultValue : p.MemberType.IsValueType ? Activator.CreateInstance(p.MemberType) : null;
        }

        object Value(InjectableInfo p, Type objectType, object instance, List<object> args, InjectContext parentCtx, out bool found)
        {
            var index = p.Id == null ? args.FindIndex(a => a != null && p.MemberType.IsInstanceOfType(a)) : -1;
            if (index >= 0)
            {
                found = true;
                var arg = args[index];
                args.RemoveAt(index);
                return arg;
            }
            var ctx = new InjectContext
            {
                Container = this, MemberType = p.MemberType, Identifier = p.Id, Optional = p.Optional,
                ObjectType = objectType, ObjectInstance = instance, MemberName = p.Name, ParentContext = parentCtx
            };
            found = TryResolve(ctx, out var value);
            return value;
        }

        // ---- game objects ----

        object InstantiateComponentOnNewGameObject(Type type, Binding b, InjectContext ctx, Action<object> keep)
        {
            var go = new GameObject(type.Name);
            go.SetActive(false);
            go.transform.SetParent(GroupParent(b), false);
            var c = go.AddComponent(type);
            keep?.Invoke(c);
            InjectMembers(c, new List<object>(), ctx);
            go.SetActive(true);
            return c;
        }

        public T InstantiatePrefabForComponent<T>(Object prefab) { return InstantiatePrefabForComponent<T>(prefab, null, null); }
        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform) { return InstantiatePrefabForComponent<T>(prefab, parentTransform, null); }
        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform, IEnumerable<object> extraArgs)
        {
            return (T)InstantiatePrefabForComponent(typeof(T), prefab, parentTransform, extraArgs, null);
        }

        /// <summary>
        /// Copies the prefab while it is inactive, injects every MonoBehaviour in the copy (the extra arguments go to the
        /// wanted component), then activates the copy so that Awake and OnEnable run after injection.
        /// </summary>
        object InstantiatePrefabForComponent(Type type, Object prefab, Transform parent, IEnumerable<object> extraArgs, InjectContext ctx)
        {
            if (prefab == null) throw new ZenjectException("Null prefab given when instantiating '" + Name(type) + "'" + (ctx != null ? Asker(ctx) : "") + ".");
            var prefabObject = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (prefabObject == null) throw new ZenjectException("Expected a GameObject or component as prefab, found '" + prefab.GetType().Name + "'.");
            bool wasActive = prefabObject.activeSelf;
            GameObject copy;
            prefabObject.SetActive(false);
            // with no parent given, the copy goes under the container's default parent (the project context's), as in Zenject
            try { copy = Object.Instantiate(prefabObject, parent ?? DefaultParent, false); }
            finally { prefabObject.SetActive(wasActive); }

            var target = copy.GetComponent(type) ?? copy.GetComponentsInChildren(type, true).FirstOrDefault();
            if (target == null)
            {
                Object.Destroy(copy);
                throw new ZenjectException("Could not find component '" + Name(type) + "' on prefab '" + prefabObject.name + "'" + (ctx != null ? Asker(ctx) : "") + ".");
            }
            foreach (var mb in copy.GetComponentsInChildren<MonoBehaviour>(true))
                InjectMembers(mb, ReferenceEquals(mb, target) ? extraArgs?.ToList() ?? new List<object>() : new List<object>(), ctx);
            if (wasActive) copy.SetActive(true);
            return target;
        }
    }

    /// <summary>A pool that the container tells where its items come from.</summary>
    internal interface IItemMaker
    {
        void Setup(DiContainer container, Binding itemSource);
    }
}
