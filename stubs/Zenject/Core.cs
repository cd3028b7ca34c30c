// Stand-in for Zenject: the inject attribute, the life-cycle interfaces, the exception and the injection context.
using System;
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>Marks a field, property, method, constructor or parameter for the container to fill.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    public interface IInitializable { void Initialize(); }
    public interface ITickable { void Tick(); }
    public interface ILateTickable { void LateTick(); }
    public interface IFixedTickable { void FixedTick(); }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
        public ZenjectException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>What is being resolved, and for whom: handed to conditions and FromMethod.</summary>
    public class InjectContext
    {
        public DiContainer Container { get; set; }
        public Type MemberType { get; set; }
        public object Identifier { get; set; }
        public bool Optional { get; set; }
        /// <summary>The type of the object the value goes into (null for a direct Resolve).</summary>
        public Type ObjectType { get; set; }
        public object ObjectInstance { get; set; }
        public string MemberName { get; set; }
        public InjectContext ParentContext { get; set; }

        internal InjectContext For(Type memberType, object id, bool optional, Type objectType, object instance, string memberName)
        {
            return new InjectContext
            {
                Container = Container, MemberType = memberType, Identifier = id, Optional = optional,
                ObjectType = objectType, ObjectInstance = instance, MemberName = memberName, ParentContext = this
            };
        }

        /// <summary>"Root -> Foo -> Bar", the chain of objects being built that led here.</summary>
        internal string ObjectGraph()
        {
            var names = new List<string>();
            for (var c = this; c != null; c = c.ParentContext)
                if (c.ObjectType != null && (names.Count == 0 || names[names.Count - 1] != c.ObjectType.Name)) names.Add(c.ObjectType.Name);
            names.Reverse();
            return string.Join(" -> ", names);
        }
    }
}
