// Stand-in for Zenject: bind statements and the fluent builder the installers use (Bind<IFoo>().To<Foo>().AsSingle()).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    internal enum Source { New, Instance, Method, ComponentInHierarchy, NewComponentOnNewGameObject }
    internal enum Scope { Unset, Transient, Single, Cached }

    /// <summary>One bind statement: which contracts it answers, what it gives and how long it keeps it.</summary>
    internal class Binding
    {
        public readonly DiContainer Owner;
        public readonly List<Type> Contracts = new List<Type>();
        /// <summary>The types made for the contracts; null means each contract is its own concrete type.</summary>
        public List<Type> Concretes;
        public Source Source = Source.New;
        public object Instance;
        public Func<InjectContext, object> Method;
        public string GroupName;
        public Scope Scope = Scope.Unset;
        public bool NonLazy;
        public readonly Dictionary<Type, object> Cached = new Dictionary<Type, object>();
        /// <summary>For pools: where their items come from.</summary>
        public Binding ItemSource;

        public Binding(DiContainer owner) { Owner = owner; }

        /// <summary>The concrete types this binding gives for the (closed) requested contract.</summary>
        public IEnumerable<Type> ConcretesFor(Type requested)
        {
            if (Concretes == null) return new[] { requested };
            return Concretes.Select(c => c.IsGenericTypeDefinition && requested.IsGenericType ? c.MakeGenericType(requested.GetGenericArguments()) : c);
        }

        /// <summary>What distinguishes two AsSingle bindings of the same concrete type.</summary>
        public object SourceKey => (object)Method ?? (object)Source;

        public override string ToString()
        {
            return string.Join(", ", Contracts.Select(c => c.Name)) + (Concretes == null ? "" : " -> " + string.Join(", ", Concretes.Select(c => c.Name)));
        }
    }

    /// <summary>
    /// The fluent bind statement. For BindMemoryPool the From... and To calls describe the items, the rest (scope,
    /// NonLazy) the pool itself.
    /// </summary>
    public class BindingBuilder<T>
    {
        internal readonly Binding binding;
        internal readonly Binding source;

        internal BindingBuilder(Binding binding, Binding source = null)
        {
            this.binding = binding;
            this.source = source ?? binding;
        }

        BindingBuilder<T> Set(Action a) { a(); return this; }

        public BindingBuilder<TConcrete> To<TConcrete>() where TConcrete : T
        {
            source.Concretes = new List<Type> { typeof(TConcrete) };
            return new BindingBuilder<TConcrete>(binding, source);
        }

        public BindingBuilder<T> To(params Type[] concretes)
        {
            foreach (var c in concretes)
                foreach (var contract in source.Contracts)
                    if (!Assignable(contract, c))
                        throw new ZenjectException("Invalid type given during bind command: '" + c.Name + "' does not derive from '" + contract.Name + "'.");
            return Set(() => source.Concretes = concretes.ToList());
        }

        static bool Assignable(Type contract, Type concrete)
        {
            if (!contract.IsGenericTypeDefinition) return contract.IsAssignableFrom(concrete);
            for (var t = concrete; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == contract) return true;
            return concrete.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == contract);
        }

        public BindingBuilder<T> FromInstance(T instance)
        {
            if (instance == null) throw new ZenjectException("Found null instance with type '" + typeof(T).Name + "' in FromInstance binding for " + binding + ".");
            source.Owner.QueueForInject(instance);
            return Set(() => { source.Source = Source.Instance; source.Instance = instance; });
        }
        public BindingBuilder<T> FromMethod(Func<InjectContext, T> method) { return Set(() => { source.Source = Source.Method; source.Method = c => method(c); }); }
        /// <summary>The first such component in the scene of the container's context (inactive ones included).</summary>
        public BindingBuilder<T> FromComponentInHierarchy() { return Set(() => source.Source = Source.ComponentInHierarchy); }
        public BindingBuilder<T> FromNewComponentOnNewGameObject() { return Set(() => source.Source = Source.NewComponentOnNewGameObject); }
        /// <summary>New game objects go under a child of the context named <paramref name="groupName"/>.</summary>
        public BindingBuilder<T> UnderTransformGroup(string groupName) { return Set(() => source.GroupName = groupName); }

        public BindingBuilder<T> AsSingle() { return Set(() => binding.Scope = Scope.Single); }
        public BindingBuilder<T> AsTransient() { return Set(() => binding.Scope = Scope.Transient); }

        /// <summary>Made as soon as the context starts rather than when first asked for.</summary>
        public BindingBuilder<T> NonLazy() { return Set(() => binding.NonLazy = true); }
    }
}
