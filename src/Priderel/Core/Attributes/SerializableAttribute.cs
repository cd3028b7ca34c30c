using System;

namespace Priderel.Core.Attributes
{
    /// <summary>
    /// Marks a class as storable without tying the framework to System.SerializableAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public sealed class SerializableAttribute : Attribute
    {
    }
}
