/*
 * Creates resource entries from files and manages their files and thumbnails on disk. It also
 * converts single entries or lists of entries to and from text through a supplied ISerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalvoRo.resourceManager.interfaces
{
    public interface IResourceCreator
    {
        bool RenameResource { get; set; }

        /// <summary>
        /// Takes the source path, an id, the destination folder and a duplicate flag.
        /// </summary>
        IResourceEntry Create(string sResourcePath, int id, string targetFolder,bool duplicate);

        void SyncResource(IResourceEntry resourceEntry);

        bool CopyFile(IResourceEntry resourceEntry, string sResourcePath, string sTargetFolder);
        bool CopyThumbnail(IResourceEntry resourceEntry, string sResourcePath);
        bool DeleteAll(IResourceEntry resourceEntry);
        bool DeleteFile(IResourceEntry resourceEntry);
        bool DeleteThumbnail(IResourceEntry resourceEntry);
        bool MoveTo(IResourceEntry resourceEntry, string fromPath, string toPath);

        /// <summary>
        /// FromList and FromEntry produce text; ToList and ToEntry read it back with a serializer.
        /// </summary>
        string FromList(ISerializer serializer, List<IResourceEntry> list);
        List<IResourceEntry> ToList(ISerializer serializer, string sContent);

        string FromEntry(ISerializer serializer,  IResourceEntry entry);
        IResourceEntry ToEntry(ISerializer serializer, string sContent);
    }
}
