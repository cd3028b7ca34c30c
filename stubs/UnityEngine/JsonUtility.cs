// Stand-in for the Unity engine (UnityEngine.JsonUtility): JSON of an object's serialized fields, through Newtonsoft.Json.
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

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var formatting = prettyPrint ? Formatting.Indented : Formatting.None;
            if (obj is Object unityObject) return FieldsOf(unityObject).ToString(formatting);
            return JsonConvert.SerializeObject(obj, formatting, settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }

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

        static JObject FieldsOf(Object o)
        {
            var serializer = JsonSerializer.Create(settings);
            var result = new JObject();
            foreach (var f in SerializedFields.Of(o.GetType()))
            {
                var value = f.GetValue(o);
                result[f.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
            }
            return result;
        }

        /// <summary>Public and [SerializeField] fields, as the engine serializes them; no properties.</summary>
        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string)) return base.GetSerializableMembers(objectType);
                var fields = new List<MemberInfo>();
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
