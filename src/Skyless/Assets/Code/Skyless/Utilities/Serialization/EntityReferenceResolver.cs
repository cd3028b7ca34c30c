using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Content entities that other objects only point at (a quality, a setting, an area...) are
    /// written as {"Id": n} wherever they are held by a member, and read back as the loaded entity
    /// with that id. Entities at the top of a file, and the events a branch leads to, are written
    /// in full.
    /// </summary>
    public class EntityReferenceResolver : DefaultContractResolver
    {
        private static readonly Type[] ReferenceTypes =
        {
            typeof(Quality), typeof(Area), typeof(Setting), typeof(Exchange), typeof(Persona),
            typeof(Domicile), typeof(Prospect), typeof(Bargain), typeof(Event)
        };

        private readonly EntityReferenceConverter _converter;

        public EntityReferenceResolver(Func<Type, int, Entity> lookup)
        {
            _converter = new EntityReferenceConverter(lookup);
        }

        public static bool IsReferenceType(Type type)
        {
            return ReferenceTypes.Any(x => x.IsAssignableFrom(type));
        }

        /// <summary>
        /// The engine's value types (vectors, colours) are saved as their fields, as the engine
        /// saves them; their worked-out properties (normalized, magnitude) are left out.
        /// </summary>
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            if (objectType.IsValueType && objectType.Namespace == "UnityEngine")
            {
                return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
            }
            return base.GetSerializableMembers(objectType);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // A branch owns the events it leads to.
            if (typeof(Branch).IsAssignableFrom(member.DeclaringType) && property.PropertyType == typeof(Event))
            {
                return property;
            }

            if (IsReferenceType(property.PropertyType))
            {
                property.Converter = _converter;
            }
            else
            {
                var itemType = ItemType(property.PropertyType);
                if (itemType != null && IsReferenceType(itemType))
                {
                    property.ItemConverter = _converter;
                }
            }
            return property;
        }

        private static Type ItemType(Type type)
        {
            if (type == typeof(string))
            {
                return null;
            }
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable == null ? null : enumerable.GetGenericArguments()[0];
        }
    }
}
