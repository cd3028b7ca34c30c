/*
 * Serializes any value to indented JSON text or a file with static settings that have no contract
 * resolver, so entities are written in full rather than as {"Id": n}. The file methods open, use
 * and dispose their own reader or writer on each call.
 */
using System.IO;
using Newtonsoft.Json;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Plain JSON through Newtonsoft.Json: to and from text, and to and from a file by path.
    /// </summary>
    public class JsonNetSerializer : IJsonSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented
        };

        public string FileExtension
        {
            get { return ".json"; }
        }

        public string Serialize<T>(T data)
        {
            return JsonConvert.SerializeObject(data, Settings);
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public T DeserializeFromStream<T>(string path)
        {
            using (var text = File.OpenText(path))
            using (var reader = new JsonTextReader(text))
            {
                return JsonSerializer.Create(Settings).Deserialize<T>(reader);
            }
        }

        public void SerializeToStream<T>(string path, T data)
        {
            // A bare file name has no directory part, so creation is skipped and the file is
            // written relative to the working directory. File.CreateText replaces any existing
            // file.
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (var text = File.CreateText(path))
            {
                JsonSerializer.Create(Settings).Serialize(text, data);
            }
        }
    }
}
