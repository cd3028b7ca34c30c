/*
 * Loads and saves the content lists for each entity kind through one generic write path and one
 * read path. Slug methods map a slug to a file under ContentDirectory, and the FromResources
 * methods pass the reader's stream straight to Read. Read sniffs BSON versus text, so a slug file
 * on disk may hold either form, while Write only produces indented JSON text.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Priderel.Core;
using Skyless.Assets.Code.Priderel.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Reads and writes the content files: one JSON array of entities per slug in ContentDirectory
    /// (the Resources content folder), with references to other entities written as {"Id": n} and
    /// read back as the loaded entity. Resources are read from the reader they come in, as JSON
    /// text or in the binary form JsonToBinaryConverter writes.
    /// </summary>
    public class JsonSerializationService : IJsonSerializationService
    {
        /// <summary>
        /// The content folder under Resources; the Configuration's ResourcesDirectory names it too.
        /// </summary>
        public const string ContentFolder = "Content";

        /// <summary>
        /// Reads and writes share these settings, so the reference resolver and null handling are
        /// the same both ways. NullValueHandling.Ignore leaves null members out of written files
        /// and skips explicit nulls when reading, which keeps the constructor's defaults.
        /// </summary>
        private readonly JsonSerializerSettings _settings;

        public JsonSerializationService(ContentLookup lookup)
        {
            _settings = new JsonSerializerSettings
            {
                ContractResolver = new EntityReferenceResolver(lookup.Find),
                NullValueHandling = NullValueHandling.Ignore,
                Formatting = Formatting.Indented
            };
            // In the editor, Application.dataPath is the Assets folder, so this points at
            // Assets/Resources/Content. Set ContentDirectory to read or write somewhere else.
            ContentDirectory = Path.Combine(Path.Combine(Application.dataPath, "Resources"), ContentFolder);
        }

        public string ContentDirectory { get; set; }

        public string FileExtension
        {
            get { return ".json"; }
        }

        public IList<T> DeserializeEntitiesFromStream<T>(string slug) where T : Entity
        {
            using (var stream = File.OpenRead(PathOf(slug)))
            {
                return Read<T>(stream);
            }
        }

        public IList<Quality> DeserializeQualities(string slug) { return DeserializeEntitiesFromStream<Quality>(slug); }
        /// <summary>
        /// The FromResources methods read from the BinaryReader's stream at its current position
        /// and neither close nor dispose the reader; its owner does.
        /// </summary>
        public IList<Quality> DeserializeQualitiesFromResources(BinaryReader br) { return Read<Quality>(br.BaseStream); }
        public IList<Area> DeserializeAreas(string slug) { return DeserializeEntitiesFromStream<Area>(slug); }
        public IList<Area> DeserializeAreasFromResources(BinaryReader br) { return Read<Area>(br.BaseStream); }
        public IList<Event> DeserializeEvents(string slug) { return DeserializeEntitiesFromStream<Event>(slug); }
        public IList<Event> DeserializeEventsFromResources(BinaryReader br) { return Read<Event>(br.BaseStream); }
        public IList<Exchange> DeserializeExchanges(string slug) { return DeserializeEntitiesFromStream<Exchange>(slug); }
        public IList<Exchange> DeserializeExchangesFromResources(BinaryReader br) { return Read<Exchange>(br.BaseStream); }
        public IList<Persona> DeserializePersonae(string slug) { return DeserializeEntitiesFromStream<Persona>(slug); }
        public IList<Persona> DeserializePersonaeFromResources(BinaryReader br) { return Read<Persona>(br.BaseStream); }
        public IList<Setting> DeserializeSettings(string slug) { return DeserializeEntitiesFromStream<Setting>(slug); }
        public IList<Setting> DeserializeSettingsFromResources(BinaryReader br) { return Read<Setting>(br.BaseStream); }
        public IList<Domicile> DeserializeDomiciles(string slug) { return DeserializeEntitiesFromStream<Domicile>(slug); }
        public IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br) { return Read<Domicile>(br.BaseStream); }
        public IList<Prospect> DeserializeProspects(string slug) { return DeserializeEntitiesFromStream<Prospect>(slug); }
        public IList<Prospect> DeserializeProspectsFromResources(BinaryReader br) { return Read<Prospect>(br.BaseStream); }
        public IList<Bargain> DeserializeBargains(string slug) { return DeserializeEntitiesFromStream<Bargain>(slug); }
        public IList<Bargain> DeserializeBargainsFromResources(BinaryReader br) { return Read<Bargain>(br.BaseStream); }

        public void SerializeQualities(string slug, IEnumerable<Quality> qualities) { Write(slug, qualities); }
        public void SerializeAreas(string slug, IEnumerable<Area> areas) { Write(slug, areas); }
        public void SerializeEvents(string slug, IEnumerable<Event> events) { Write(slug, events); }
        public void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges) { Write(slug, exchanges); }
        public void SerializePersonae(string slug, IEnumerable<Persona> personae) { Write(slug, personae); }
        public void SerializeSettings(string slug, IEnumerable<Setting> settings) { Write(slug, settings); }
        public void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles) { Write(slug, domiciles); }
        public void SerializeProspects(string slug, IEnumerable<Prospect> prospects) { Write(slug, prospects); }
        public void SerializeBargains(string slug, IEnumerable<Bargain> bargains) { Write(slug, bargains); }

        private string PathOf(string slug)
        {
            // For example, slug "qualities" maps to ContentDirectory/qualities.json.
            return Path.Combine(ContentDirectory, slug + FileExtension);
        }

        private void Write<T>(string slug, IEnumerable<T> entities)
        {
            Directory.CreateDirectory(ContentDirectory);
            // Copying into a List makes the JSON root an array, the shape Read expects, and
            // enumerates the source exactly once. An existing file is overwritten.
            File.WriteAllText(PathOf(slug), JsonConvert.SerializeObject(new List<T>(entities), _settings));
        }

        /// <summary>
        /// Reads a list from the stream as it stands, leaving the stream open for its owner.
        /// </summary>
        private IList<T> Read<T>(Stream stream)
        {
            // IsBinary needs Length and repositioning, so an unseekable stream is first copied to
            // memory. That copy reads the source to its end.
            if (!stream.CanSeek)
            {
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                stream = copy;
            }

            var serializer = JsonSerializer.Create(_settings);
            List<T> result;
            if (IsBinary(stream))
            {
                // A BSON root is always a document, with an array stored under the keys "0", "1"
                // and so on. ReadRootValueAsArray is therefore needed to read it back as a list.
                using (var reader = new BsonReader(stream) { ReadRootValueAsArray = true, CloseInput = false })
                {
                    result = serializer.Deserialize<List<T>>(reader);
                }
            }
            else
            {
                // The true arguments detect a byte order mark and leave the stream open. Without
                // leaveOpen, disposing the StreamReader would close the caller's stream.
                using (var text = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
                using (var reader = new JsonTextReader(text) { CloseInput = false })
                {
                    result = serializer.Deserialize<List<T>>(reader);
                }
            }
            // A top-level null yields no list; it becomes an empty one so callers never get null.
            return result ?? new List<T>();
        }

        /// <summary>
        /// The binary form is one BSON document: it starts with its own length and ends with a
        /// zero byte. JSON text never does both.
        /// </summary>
        private static bool IsBinary(Stream stream)
        {
            // Length is measured from the current position to the stream's end, so a stream
            // already advanced past a header is judged from where its data begins.
            var start = stream.Position;
            var remaining = stream.Length - start;
            // Five bytes is the smallest BSON document: four length bytes and the closing zero.
            // The empty-array document 05 00 00 00 00 passes both tests below.
            if (remaining < 5)
            {
                return false;
            }
            var length = new byte[4];
            stream.Read(length, 0, 4);
            stream.Position = stream.Length - 1;
            var last = stream.ReadByte();
            // Restoring the position lets the chosen reader start again from the first byte.
            stream.Position = start;
            return System.BitConverter.ToInt32(length, 0) == remaining && last == 0;
        }
    }
}
