/*
 * Reads each content file named by the repository manager's slugs, looking in the serialization
 * service's content directory, and rewrites it as BSON. Read and parse errors (IOException and
 * JsonException) are caught per file and collected, so one bad file does not stop the loop.
 * Whether that collection is empty decides between the success and failure results.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Priderel.Core.Result;
using Skyless.Assets.Code.Priderel.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Writes each content file (the JSON of every repository slug) in binary form (BSON) to
    /// OutputDirectory, as "slug.bytes", which the resources loading path reads as well. Fails,
    /// naming them, when content files are missing or are not valid JSON; the others are still
    /// written.
    /// </summary>
    public class JsonToBinaryConverter : IJsonToBinaryConverter
    {
        private readonly IRepositoryManager _repositoryManager;
        private readonly JsonSerializationService _serializationService;

        public JsonToBinaryConverter(IRepositoryManager repositoryManager, JsonSerializationService serializationService)
        {
            _repositoryManager = repositoryManager;
            _serializationService = serializationService;
            // The default lies under Application.dataPath; callers can set OutputDirectory to
            // another folder before calling ConvertAll.
            OutputDirectory = Path.Combine(Path.Combine(Application.dataPath, "Resources"), "ContentBinary");
        }

        public string OutputDirectory { get; set; }

        public Result ConvertAll()
        {
            var failed = new List<string>();
            // This creates the folder and any missing parents, and does nothing if it already
            // exists, so repeated runs work.
            Directory.CreateDirectory(OutputDirectory);
            foreach (var slug in _repositoryManager.ReturnRespositorySlugs())
            {
                var source = Path.Combine(_serializationService.ContentDirectory, slug + _serializationService.FileExtension);
                try
                {
                    // The whole file is parsed before File.Create, so a file with invalid JSON
                    // throws here and no new .bytes file is written for it.
                    var content = JToken.Parse(File.ReadAllText(source));
                    // File.Create truncates any existing file of that name, so a rerun replaces
                    // earlier output.
                    using (var file = File.Create(Path.Combine(OutputDirectory, slug + ".bytes")))
                    using (var writer = new BsonWriter(file))
                    {
                        content.WriteTo(writer);
                    }
                }
                catch (IOException e)
                {
                    // The message stays beside the slug so the failure result says why each file
                    // failed.
                    failed.Add(slug + " (" + e.Message + ")");
                }
                catch (JsonException e)
                {
                    failed.Add(slug + " (" + e.Message + ")");
                }
            }
            // For example, with slugs a, b and c where b is missing, the result is Failure "Could
            // not convert: b (...)". With no failures, the success message counts the slugs, which
            // it asks the manager for a second time.
            return failed.Count == 0
                ? Result.Success("Converted " + _repositoryManager.ReturnRespositorySlugs().Count + " content files.")
                : Result.Failure("Could not convert: " + string.Join(", ", failed.ToArray()));
        }
    }
}
