/*
 * Wraps System.IO for paths resolved under Application.persistentDataPath; every other public
 * method resolves through GetFullPath. Writes go through PrepareFile, which creates the parent
 * folder first. Listings go through Files, which sorts names ordinally and yields nothing for a
 * missing folder. Direct reads of a missing file throw from File. Most-recent lookups order by
 * last write time in UTC and return null when the folder is missing or empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
    /// <summary>
    /// Files under the data folder (Application.persistentDataPath): local paths are taken from
    /// there, rooted paths are used as they are. Listing a folder that does not exist gives
    /// nothing.
    /// </summary>
    public class FileHelper : IFileHelper
    {
        /// <summary>
        /// Path.Combine returns localPath itself when it is rooted, so absolute paths pass through.
        /// Null becomes empty and gives the data folder itself. Path.GetFullPath then resolves
        /// parent segments, so "Saves/../Logs" ends at the data folder's Logs.
        /// </summary>
        public string GetFullPath(string localPath)
        {
            return Path.GetFullPath(Path.Combine(Application.persistentDataPath, localPath ?? string.Empty));
        }

        public void EnsureDirectoryExists(string localPath)
        {
            // Creates any missing parents and does nothing if the folder is already there.
            Directory.CreateDirectory(GetFullPath(localPath));
        }

        public bool FileOrDirectoryExists(string path)
        {
            var full = GetFullPath(path);
            return File.Exists(full) || Directory.Exists(full);
        }

        public IEnumerable<string> ReadAllTextFiles(string localPath)
        {
            // ToList reads every file during this call rather than when the result is enumerated.
            // The order follows Files.
            return Files(localPath).Select(x => File.ReadAllText(x.FullName)).ToList();
        }

        public IEnumerable<string> GetFoldersInFolder(string localPath)
        {
            var directory = new DirectoryInfo(GetFullPath(localPath));
            // Gives names only, in ordinal order; a missing folder gives an empty list.
            return directory.Exists ? directory.GetDirectories().Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal).ToList() : new List<string>();
        }

        public IEnumerable<string> GetFileNamesInFolder(string localPath)
        {
            return Files(localPath).Select(x => x.Name).ToList();
        }

        public IEnumerable<string> GetFileNamesInFolder(string localPath, string extension)
        {
            // FileInfo.Extension includes the dot. So ".txt" matches "notes.TXT", but "txt"
            // matches nothing.
            return Files(localPath).Where(x => string.Equals(x.Extension, extension, StringComparison.OrdinalIgnoreCase)).Select(x => x.Name).ToList();
        }

        public string ReadTextFile(string localPath)
        {
            // Unlike the listings, a missing file is not checked here, so File.ReadAllText throws.
            return File.ReadAllText(GetFullPath(localPath));
        }

        public void SaveTextFile(string text, string localPath)
        {
            // An existing file is overwritten.
            File.WriteAllText(PrepareFile(localPath), text);
        }

        public byte[] ReadBinary(string localPath)
        {
            return File.ReadAllBytes(GetFullPath(localPath));
        }

        public void SaveBinary(byte[] data, string localPath)
        {
            File.WriteAllBytes(PrepareFile(localPath), data);
        }

        public FileStream Open(string localPath)
        {
            // The caller owns the returned stream and must dispose it.
            return File.OpenRead(GetFullPath(localPath));
        }

        public FileStream Create(string localPath)
        {
            // File.Create empties an existing file; the caller owns the stream.
            return File.Create(PrepareFile(localPath));
        }

        public void DeleteFile(string localPath)
        {
            var full = GetFullPath(localPath);
            // A missing file is skipped rather than raising an error.
            if (File.Exists(full))
            {
                File.Delete(full);
            }
        }

        public void DeleteFilesAndDirectory(string localPath)
        {
            var full = GetFullPath(localPath);
            if (Directory.Exists(full))
            {
                // Recursive, so everything below the folder goes too.
                Directory.Delete(full, true);
            }
        }

        public string NameOfMostRecentlyModified(string localPath)
        {
            var directory = new DirectoryInfo(GetFullPath(localPath));
            if (!directory.Exists)
            {
                return null;
            }
            // Files and subfolders both count here, unlike ReadAllTextMostRecentlyModified. The
            // sort is stable, so ties keep the file system's listing order.
            var newest = directory.GetFileSystemInfos().OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
            return newest == null ? null : newest.Name;
        }

        public string ReadAllTextMostRecentlyModified(string localPath)
        {
            // Files is already sorted by name, so among equal write times the ordinally first name
            // wins.
            var newest = Files(localPath).OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
            return newest == null ? null : File.ReadAllText(newest.FullName);
        }

        /// <summary>
        /// type is resolved like any local path. Only the subfolders directly inside it count, each
        /// by its own write time, which SetLastWriteTimeOnDirectory can set.
        /// </summary>
        public string GetMostRecentlyModifiedFolderByRoot(string type)
        {
            var directory = new DirectoryInfo(GetFullPath(type));
            if (!directory.Exists)
            {
                return null;
            }
            var newest = directory.GetDirectories().OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
            return newest == null ? null : newest.Name;
        }

        public FileInfo GetMostRecentlyModifiedFileInPath(string path)
        {
            var directory = new DirectoryInfo(GetFullPath(path));
            if (!directory.Exists)
            {
                return null;
            }
            // Searches every subfolder and returns the FileInfo itself, so callers get its full
            // path as well as its name.
            return directory.GetFiles("*", SearchOption.AllDirectories).OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();
        }

        public void SetLastWriteTimeOnDirectory(string localPath, DateTime dateTime)
        {
            // The folder must already exist; it is not created here.
            Directory.SetLastWriteTime(GetFullPath(localPath), dateTime);
        }

        public Texture2D LoadAvatarImage(string folderName)
        {
            // The file sits at AvatarHelper.STORAGE_ROOT, then folderName, then
            // AvatarHelper.AVATAR_NAME, under the data folder.
            var full = GetFullPath(Path.Combine(Path.Combine(AvatarHelper.STORAGE_ROOT, folderName), AvatarHelper.AVATAR_NAME));
            if (!File.Exists(full))
            {
                return null;
            }
            // LoadImage replaces this starting size with the image's own; the texture is named
            // after its folder.
            var texture = new Texture2D(AvatarHelper.IMAGE_WIDTH, AvatarHelper.IMAGE_HEIGHT) { name = folderName };
            // A missing file, or one LoadImage cannot decode, gives null.
            return texture.LoadImage(File.ReadAllBytes(full)) ? texture : null;
        }

        private IEnumerable<FileInfo> Files(string localPath)
        {
            var directory = new DirectoryInfo(GetFullPath(localPath));
            // The sort here gives every listing built on Files a culture-independent name order.
            return directory.Exists ? directory.GetFiles().OrderBy(x => x.Name, StringComparer.Ordinal) : Enumerable.Empty<FileInfo>();
        }

        private string PrepareFile(string localPath)
        {
            var full = GetFullPath(localPath);
            // Creating the folder that will hold the file lets writes into new subfolders succeed.
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            return full;
        }
    }
}
