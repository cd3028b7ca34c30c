// Stand-in for the Unity engine (UnityEngine.JsonUtility): JSON read into an object's serialized fields, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Converters = { new AssetReferenceConverter() },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            Populate(json, objectToOverwrite);
        }

        internal static void Populate(string json, object target)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            JsonConvert.PopulateObject(json, target, settings);
        }

        /// <summary>Public and [SerializeField] fields, as the engine serializes them; no properties.</summary>
        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string)) return base.GetSerializableMembers(objectType);
                var fields = new List<MemberInfo>();
                // Any custom class or struct has its fields read this way, whether or not it
                // carries [Serializable], and dictionaries go through Newtonsoft's own dictionary
                // contract; Unity's serializer skips fields of custom types without [Serializable]
                // and does not read dictionaries.
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), true)
                                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }
        }

        /// <summary>A reference to an asset is written as its name and read as a Resources path.</summary>
        class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.String) return Resources.Load((string)token, objectType);
                if (token.Type == JTokenType.Object && typeof(ScriptableObject).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                {
                    var so = ScriptableObject.CreateInstance(objectType);
                    using (var r = token.CreateReader()) serializer.Populate(r, so);
                    return so;
                }
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var o = value as Object;
                if (o == null) writer.WriteNull(); else writer.WriteValue(o.name);
            }
        }
    }
}
