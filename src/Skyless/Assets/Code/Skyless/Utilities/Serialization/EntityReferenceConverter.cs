/*
 * Lets Json.NET store an entity as its Id alone and rebuild it by asking a caller-supplied lookup
 * for the entity of that type and id. Shared content entities are then not copied into each file
 * that points at them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Writes an entity as {"Id": n}; reads {"Id": n} (or a bare n) through the lookup it is given.
    /// </summary>
    public class EntityReferenceConverter : JsonConverter
    {
        private readonly Func<Type, int, Entity> _lookup;

        public EntityReferenceConverter(Func<Type, int, Entity> lookup)
        {
            _lookup = lookup;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Entity).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("Id");
            writer.WriteValue(((Entity)value).Id);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            int id;
            if (reader.TokenType == JsonToken.Integer)
            {
                // The reader holds integer tokens as long, hence the conversion. A bare number is
                // accepted as well as the object form.
                id = Convert.ToInt32(reader.Value);
            }
            else
            {
                // JObject.Load reads the whole object, and members other than Id are ignored. A
                // token that is not an object, such as a string, makes the load throw.
                var token = JObject.Load(reader)["Id"];
                if (token == null)
                {
                    throw new JsonSerializationException("A reference to a " + objectType.Name + " has no Id (" + reader.Path + ").");
                }
                id = token.Value<int>();
            }
            return _lookup(objectType, id);
        }
    }
}
