using System;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// What the title screen shows of a save without loading it. LegacyMode holds the legacy
    /// label, or is empty for a merciful save.
    /// </summary>
    public class SaveFileSnippet
    {
        public string Name { get; set; }
        public string LegacyMode { get; set; }
        public string Location { get; set; }
        public string Region { get; set; }
        public DateTime SavedOn { get; set; }
        public string GameVersion { get; set; }
        public string LineageFolderName { get; set; }
    }
}
