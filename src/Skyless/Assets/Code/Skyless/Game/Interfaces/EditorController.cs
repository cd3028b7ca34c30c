using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Interfaces
{
    /// <summary>
    /// What the inspector's quality pickers offer: the content's qualities, id to name, read from
    /// the quality content under the configured resources directory.
    /// </summary>
    public static class EditorController
    {
        public const string ConfigurationPath = "Skyless Configuration";
        public const string QualitiesSlug = "qualities";

        public static Dictionary<int, string> GetQualities()
        {
            var qualities = new Dictionary<int, string>();
            var config = Resources.Load<TextAsset>(ConfigurationPath);
            var directory = config == null ? null : (string)JObject.Parse(config.text)["ResourcesDirectory"];
            var text = directory == null ? null : Resources.Load<TextAsset>(directory + "/" + QualitiesSlug);
            if (text == null)
                return qualities;
            foreach (var quality in JArray.Parse(text.text))
            {
                var id = (int?)quality["Id"];
                if (id.HasValue && !qualities.ContainsKey(id.Value))
                    qualities.Add(id.Value, (string)quality["Name"]);
            }
            return qualities;
        }
    }
}
