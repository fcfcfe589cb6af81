/*
 * Makes resource entries from files and keeps their files in the store's folders: a copied
 * resource lives in its entry's Root (an image sequence in the SequenceFolder below it), an
 * external one stays where it is. It also turns entry lists to and from the store's text through
 * the given serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalvoRo.IO.FileManagement;
using GalvoRo.resourceManager.interfaces;

namespace GalvoRo.resourceManager
{
    public class ResourceEntryCreator : IResourceCreator
    {
        /// <summary>
        /// Folder below an entry's Root that holds the frames of image sequences.
        /// </summary>
        public static string SequenceFolder { get; set; } = "sequences";

        /// <summary>
        /// When true, a copied file is stored under the entry's ID instead of its own name.
        /// </summary>
        public bool RenameResource { get; set; }

        #region Entries

        public IResourceEntry Create(string sResourcePath, int id, string targetFolder, bool duplicate)
        {
            ResourceEntry entry = new ResourceEntry();
            entry.ID = id;
            entry.Root = targetFolder;
            entry.OriginalFilename = Path.GetFileName(sResourcePath);
            entry.Title = Path.GetFileNameWithoutExtension(sResourcePath);
            entry.Type = ResourceEntryCreator.GetResourceType(sResourcePath);
            entry.ExternalStore = !duplicate;
            entry.Filename = duplicate ? this.GetStoredName(entry) : sResourcePath;

            if (duplicate && !this.CopyFile(entry, sResourcePath, targetFolder))
                return null;

            return entry;
        }

        /// <summary>
        /// Brings Filename back in line with RenameResource for a copied entry, renaming its file.
        /// </summary>
        public void SyncResource(IResourceEntry resourceEntry)
        {
            if (!(resourceEntry is ResourceEntry entry) || entry.ExternalStore || entry.Type == ResourceType.IMAGE_SEQUENCE)
                return;

            string name = this.GetStoredName(entry);
            if (name == entry.Filename)
                return;

            if (FileHelper.MoveFile(Path.Combine(entry.Root, entry.Filename), Path.Combine(entry.Root, name)))
                entry.Filename = name;
        }

        public bool CopyFile(IResourceEntry resourceEntry, string sResourcePath, string sTargetFolder)
        {
            if (!(resourceEntry is ResourceEntry entry))
                return false;

            if (entry.Type == ResourceType.IMAGE_SEQUENCE)
                return FileHelper.CopyFile(sResourcePath, Path.Combine(sTargetFolder, ResourceEntryCreator.SequenceFolder, entry.OriginalFilename));

            return FileHelper.CopyFile(sResourcePath, Path.Combine(sTargetFolder, this.GetStoredName(entry)));
        }

        public bool CopyThumbnail(IResourceEntry resourceEntry, string sResourcePath)
        {
            if (!(resourceEntry is ResourceEntry entry))
                return false;

            string name = entry.ID + "_thumb" + Path.GetExtension(sResourcePath);
            if (!FileHelper.CopyFile(sResourcePath, Path.Combine(entry.Root, name)))
                return false;

            entry.Thumbnail = name;
            return true;
        }

        public bool DeleteAll(IResourceEntry resourceEntry)
        {
            bool file = this.DeleteFile(resourceEntry);
            bool thumbnail = this.DeleteThumbnail(resourceEntry);
            return file || thumbnail;
        }

        /// <summary>
        /// Deletes the stored file of a copied entry; an external file is never deleted.
        /// </summary>
        public bool DeleteFile(IResourceEntry resourceEntry)
        {
            if (!(resourceEntry is ResourceEntry entry) || entry.ExternalStore)
                return false;

            return FileHelper.DeleteFile(entry.CompletePath);
        }

        public bool DeleteThumbnail(IResourceEntry resourceEntry)
        {
            if (!(resourceEntry is ResourceEntry entry) || string.IsNullOrEmpty(entry.Thumbnail))
                return false;

            return FileHelper.DeleteFile(entry.ThumbnailCompletePath);
        }

        /// <summary>
        /// Moves the entry's file and thumbnail from the folder fromPath to the folder toPath and makes toPath its Root.
        /// </summary>
        public bool MoveTo(IResourceEntry resourceEntry, string fromPath, string toPath)
        {
            if (!(resourceEntry is ResourceEntry entry) || entry.ExternalStore)
                return false;

            string file = entry.Type == ResourceType.IMAGE_SEQUENCE ? Path.Combine(ResourceEntryCreator.SequenceFolder, entry.OriginalFilename) : entry.Filename;
            if (!FileHelper.MoveFile(Path.Combine(fromPath, file), Path.Combine(toPath, file)))
                return false;

            if (!string.IsNullOrEmpty(entry.Thumbnail))
                FileHelper.MoveFile(Path.Combine(fromPath, entry.Thumbnail), Path.Combine(toPath, entry.Thumbnail));

            entry.Root = toPath;
            return true;
        }

        #endregion

        #region Text

        public string FromList(ISerializer serializer, List<IResourceEntry> list)
        {
            return serializer.Serialize((list ?? new List<IResourceEntry>()).OfType<ResourceEntry>().ToList());
        }

        public List<IResourceEntry> ToList(ISerializer serializer, string sContent)
        {
            List<ResourceEntry> list = serializer.Deserialize<List<ResourceEntry>>(sContent);
            return list == null ? new List<IResourceEntry>() : list.Cast<IResourceEntry>().ToList();
        }

        public string FromEntry(ISerializer serializer, IResourceEntry entry)
        {
            return serializer.Serialize(entry as ResourceEntry);
        }

        public IResourceEntry ToEntry(ISerializer serializer, string sContent)
        {
            return serializer.Deserialize<ResourceEntry>(sContent);
        }

        #endregion

        #region Private methods

        private string GetStoredName(ResourceEntry entry)
        {
            return this.RenameResource ? entry.ID + Path.GetExtension(entry.OriginalFilename) : entry.OriginalFilename;
        }

        private static ResourceType GetResourceType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".mp4": case ".mov": case ".avi": case ".mkv": case ".mpg": case ".mxf": case ".wmv":
                    return ResourceType.VIDEO;
                case ".wav": case ".mp3": case ".aac": case ".flac": case ".ogg": case ".wma":
                    return ResourceType.AUDIO;
                case ".png": case ".jpg": case ".jpeg": case ".bmp": case ".gif": case ".tif": case ".tiff":
                    return ResourceType.IMAGE;
                case ".pdf": case ".txt": case ".doc": case ".docx": case ".rtf":
                    return ResourceType.DOCUMENT;
                default:
                    return ResourceType.OTHER;
            }
        }

        #endregion
    }
}
