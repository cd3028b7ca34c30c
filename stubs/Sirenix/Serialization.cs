// Stand-in for Odin Serializer (Sirenix.Serialization): the marker attribute; fields so marked serialize like any other.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}
