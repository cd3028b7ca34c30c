using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;
using UnityEngine;

namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The saved characters, one lineage folder each under the data folder: the latest save, the
    /// save made at the last major port, a snippet describing the save for the title screen, and
    /// the avatar image.
    /// </summary>
    public interface ICharacterRepository
    {
        /// <summary>
        /// Writes the major port save or the latest save, and the save's snippet. A character
        /// with no lineage folder is given one.
        /// </summary>
        void Save(SkylessCharacter character, bool majorSave);

        /// <summary>
        /// The major port save (the latest save when there is none yet) or the latest save; null
        /// when the folder holds no save.
        /// </summary>
        SkylessCharacter Load(string lineageFolderName, bool majorSave);

        string GetMostRecentSaveName();

        int SaveFolderCount();

        /// <summary>
        /// The snippets of every save, newest first; a save missing its snippet gets one made.
        /// </summary>
        List<SaveFileSnippet> EnsurePresenceOfSnippets();

        SaveFileSnippet ReturnSnippet(string lineageFolderName);

        Texture2D ReturnAvatarImage(string lineageFolderName);

        /// <summary>
        /// Keeps the avatar in the lineage folder; an avatar read from another save folder is
        /// copied from there.
        /// </summary>
        void SaveAvatar(string lineageFolderName, Texture2D avatar);

        /// <summary>
        /// Drops the generated world from the saves in the folder, so a new one is made when the
        /// character is next loaded.
        /// </summary>
        void RegenerateWorld(string lineageFolderName);

        void Delete(SkylessCharacter character);
    }
}
