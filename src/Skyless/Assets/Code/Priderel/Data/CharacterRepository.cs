/*
 * Stores each character as a JSON save in its own lineage folder under the storage root. Beside it
 * sits a small snippet file that a save list can read without loading the whole character. Save
 * names a folder on first save, writes the normal or the major save, and refreshes the snippet.
 * Load reads the requested save or falls back to the other one. Snippets that are missing or
 * unreadable are rebuilt from the save. Entity references in the JSON go through the content
 * lookup given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Priderel.Data
{
    /// <summary>
    /// Saves characters as JSON under the data folder, in AvatarHelper.STORAGE_ROOT/lineage
    /// folder/. Qualities, settings, areas and events are saved by id and read back as the loaded
    /// content, so the repositories are loaded before a save is.
    /// </summary>
    public class CharacterRepository : ICharacterRepository
    {
        public const string SaveFile = "character.json";
        public const string MajorSaveFile = "character.major.json";
        public const string SnippetFile = "snippet.json";
        public const string LegacyLabel = "(遗产模式)";

        private readonly IFileHelper _fileHelper;
        /// <summary>
        /// Shared by Save and Load; null properties are left out of the JSON on write and skipped
        /// on read.
        /// </summary>
        private readonly JsonSerializerSettings _settings;

        public CharacterRepository(IFileHelper fileHelper, ContentLookup lookup)
        {
            _fileHelper = fileHelper;
            _settings = new JsonSerializerSettings
            {
                ContractResolver = new EntityReferenceResolver(lookup.Find),
                NullValueHandling = NullValueHandling.Ignore
            };
        }

        public void Save(SkylessCharacter character, bool majorSave)
        {
            // A character saved for the first time gets a fresh folder and keeps it in
            // LineageFolderName for later saves and for the snippet.
            if (string.IsNullOrEmpty(character.LineageFolderName))
            {
                character.LineageFolderName = NewFolderName(character.Name);
            }

            var json = JsonConvert.SerializeObject(character, _settings);
            // Only the chosen file is written; the other save in the folder stays as it was.
            _fileHelper.SaveTextFile(json, Local(character.LineageFolderName, majorSave ? MajorSaveFile : SaveFile));
            SaveSnippet(MakeSnippet(character));
        }

        public SkylessCharacter Load(string lineageFolderName, bool majorSave)
        {
            // May return the other save: asking for the major save when only the normal one exists
            // loads the normal one, and the reverse.
            var file = ExistingSave(lineageFolderName, majorSave);
            if (file == null)
            {
                return null;
            }
            var character = JsonConvert.DeserializeObject<SkylessCharacter>(_fileHelper.ReadTextFile(file), _settings);
            // The folder the save was read from overrides whatever the JSON held.
            character.LineageFolderName = lineageFolderName;
            return character;
        }

        public string GetMostRecentSaveName()
        {
            // Picks the folder whose normal save, or major save when the normal one is missing,
            // was written last; null when no folder holds a save.
            return SaveFolders()
                .OrderByDescending(x => File.GetLastWriteTimeUtc(_fileHelper.GetFullPath(ExistingSave(x, false))))
                .FirstOrDefault();
        }

        public int SaveFolderCount()
        {
            return SaveFolders().Count();
        }

        public List<SaveFileSnippet> EnsurePresenceOfSnippets()
        {
            // Reads or rebuilds a snippet for every folder with a save and sorts them newest first
            // by SavedOn.
            return SaveFolders().Select(ReturnSnippet).Where(x => x != null).OrderByDescending(x => x.SavedOn).ToList();
        }

        public SaveFileSnippet ReturnSnippet(string lineageFolderName)
        {
            var local = Local(lineageFolderName, SnippetFile);
            if (_fileHelper.FileOrDirectoryExists(local))
            {
                try
                {
                    // A file holding only JSON null gives a null snippet and falls through to the
                    // rebuild below, as a JsonException does.
                    var snippet = JsonConvert.DeserializeObject<SaveFileSnippet>(_fileHelper.ReadTextFile(local));
                    if (snippet != null)
                    {
                        snippet.LineageFolderName = lineageFolderName;
                        // Snippets without a version get an empty string instead of null.
                        snippet.GameVersion = snippet.GameVersion ?? string.Empty;
                        return snippet;
                    }
                }
                catch (JsonException e)
                {
                    Debug.LogWarning("Unreadable save snippet in " + lineageFolderName + ": " + e.Message);
                }
            }

            var character = Load(lineageFolderName, false);
            if (character == null)
            {
                return null;
            }
            var made = MakeSnippet(character);
            // A rebuilt snippet takes the save file's local write time, not the rebuild time that
            // MakeSnippet set.
            made.SavedOn = File.GetLastWriteTime(_fileHelper.GetFullPath(ExistingSave(lineageFolderName, false)));
            SaveSnippet(made);
            return made;
        }

        public Texture2D ReturnAvatarImage(string lineageFolderName)
        {
            return string.IsNullOrEmpty(lineageFolderName) ? null : _fileHelper.LoadAvatarImage(lineageFolderName);
        }

        public void SaveAvatar(string lineageFolderName, Texture2D avatar)
        {
            // The source image is looked up in the folder named after the texture, so a texture
            // not loaded from a lineage folder has nothing to copy.
            var source = avatar == null ? null : Local(avatar.name, AvatarHelper.AVATAR_NAME);
            // Copying a folder's avatar onto itself is skipped, along with the cases where there
            // is nothing to copy.
            if (source == null || avatar.name == lineageFolderName || !_fileHelper.FileOrDirectoryExists(source))
            {
                Debug.LogWarning("No stored avatar image to keep for " + lineageFolderName);
                return;
            }
            _fileHelper.SaveBinary(_fileHelper.ReadBinary(source), Local(lineageFolderName, AvatarHelper.AVATAR_NAME));
        }

        public void RegenerateWorld(string lineageFolderName)
        {
            // Both saves are edited, so a fallback between them in ExistingSave still finds no
            // world.
            foreach (var file in new[] { SaveFile, MajorSaveFile })
            {
                var local = Local(lineageFolderName, file);
                if (!_fileHelper.FileOrDirectoryExists(local))
                {
                    continue;
                }
                var save = JObject.Parse(_fileHelper.ReadTextFile(local));
                // Only these two keys go; the rest of the save is kept, and removing a key that is
                // absent does nothing.
                save.Remove("GeneratedWorld");
                save.Remove("CurrentSkylessScene");
                _fileHelper.SaveTextFile(save.ToString(Formatting.None), local);
            }
        }

        public void Delete(SkylessCharacter character)
        {
            if (character == null || string.IsNullOrEmpty(character.LineageFolderName))
            {
                throw new ArgumentException("A character to delete needs its lineage folder.");
            }
            // Removes the whole lineage folder: saves, snippet and avatar alike.
            _fileHelper.DeleteFilesAndDirectory(Folder(character.LineageFolderName));
        }

        private IEnumerable<string> SaveFolders()
        {
            // A folder counts only when it holds a normal or a major save; a folder with just a
            // snippet or an avatar is ignored.
            return _fileHelper.GetFoldersInFolder(AvatarHelper.STORAGE_ROOT).Where(x => ExistingSave(x, false) != null);
        }

        /// <summary>
        /// The local path of the save asked for, or of the other save when that one is missing;
        /// null when the folder holds neither.
        /// </summary>
        private string ExistingSave(string lineageFolderName, bool majorSave)
        {
            if (string.IsNullOrEmpty(lineageFolderName))
            {
                return null;
            }
            var wanted = Local(lineageFolderName, majorSave ? MajorSaveFile : SaveFile);
            var other = Local(lineageFolderName, majorSave ? SaveFile : MajorSaveFile);
            return _fileHelper.FileOrDirectoryExists(wanted) ? wanted : (_fileHelper.FileOrDirectoryExists(other) ? other : null);
        }

        private SaveFileSnippet MakeSnippet(SkylessCharacter character)
        {
            var world = character.GeneratedWorld;
            var region = world == null ? null : world.GetCurrentRegion();
            return new SaveFileSnippet
            {
                Name = character.Name,
                LegacyMode = character.LegacyMode ? LegacyLabel : string.Empty,
                Location = world != null && !string.IsNullOrEmpty(world.LocationName)
                    ? world.LocationName
                    : (character.Setting == null ? string.Empty : character.Setting.Name),
                Region = region != null
                    ? region.WorldRegion.ToString()
                    : (character.CurrentArea == null ? string.Empty : character.CurrentArea.Name),
                SavedOn = DateTime.Now,
                GameVersion = Application.version ?? string.Empty,
                LineageFolderName = character.LineageFolderName
            };
        }

        private void SaveSnippet(SaveFileSnippet snippet)
        {
            _fileHelper.SaveTextFile(JsonConvert.SerializeObject(snippet, Formatting.Indented), Local(snippet.LineageFolderName, SnippetFile));
        }

        /// <summary>
        /// A new lineage folder: the captain's name in letters and digits, then the time.
        /// </summary>
        private string NewFolderName(string characterName)
        {
            var name = new StringBuilder();
            foreach (var c in characterName ?? string.Empty)
            {
                name.Append(char.IsLetterOrDigit(c) ? c : '_');
            }
            // For example, "Jo Smith!" becomes "Jo_Smith_" followed by an underscore and the UTC
            // time to the millisecond. A null or empty name uses "captain", while a name of only
            // symbols stays as underscores.
            var folder = (name.Length > 0 ? name.ToString() : "captain") + "_" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
            var unique = folder;
            // If that folder already exists, _2, _3 and so on are appended until a free name is
            // found.
            for (var i = 2; _fileHelper.FileOrDirectoryExists(Folder(unique)); i++)
            {
                unique = folder + "_" + i;
            }
            return unique;
        }

        private static string Folder(string lineageFolderName)
        {
            return Path.Combine(AvatarHelper.STORAGE_ROOT, lineageFolderName);
        }

        private static string Local(string lineageFolderName, string file)
        {
            // A null folder name maps to the storage root itself.
            return Path.Combine(Folder(lineageFolderName ?? string.Empty), file);
        }
    }
}
