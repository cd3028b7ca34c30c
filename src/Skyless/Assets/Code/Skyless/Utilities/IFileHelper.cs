using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
    /// <summary>
    /// Declares file-system access. Most members take a localPath, while FileOrDirectoryExists and
    /// GetMostRecentlyModifiedFileInPath take a plain path, and GetFullPath maps a localPath to a
    /// full path string. It covers text and binary reads and writes, folder and file listings,
    /// deletes, most-recently-modified lookups, setting a directory's write time and loading an
    /// avatar Texture2D by folder name.
    /// </summary>
    public interface IFileHelper
    {
        void EnsureDirectoryExists(string localPath);

        bool FileOrDirectoryExists(string path);

        IEnumerable<string> ReadAllTextFiles(string localPath);

        IEnumerable<string> GetFoldersInFolder(string localPath);

        IEnumerable<string> GetFileNamesInFolder(string localPath);

        IEnumerable<string> GetFileNamesInFolder(string localPath, string extension);

        string ReadTextFile(string localPath);

        void SaveTextFile(string text, string localPath);

        byte[] ReadBinary(string localPath);

        void SaveBinary(byte[] data, string localPath);

        /// <summary>
        /// Open and Create return a FileStream, which holds an open file handle that the caller
        /// must dispose.
        /// </summary>
        FileStream Open(string localPath);

        FileStream Create(string localPath);

        void DeleteFile(string localPath);

        void DeleteFilesAndDirectory(string localPath);

        string NameOfMostRecentlyModified(string localPath);

        string ReadAllTextMostRecentlyModified(string localPath);

        string GetFullPath(string localPath);

        string GetMostRecentlyModifiedFolderByRoot(string type);

        FileInfo GetMostRecentlyModifiedFileInPath(string path);

        void SetLastWriteTimeOnDirectory(string localPath, System.DateTime dateTime);

        Texture2D LoadAvatarImage(string folderName);
    }
}
