/*
 * Metadata record of one stored resource, such as its kind, title and thumbnail. CopyTo copies
 * these values into another entry.
 */
using System;
using System.Xml.Serialization;

namespace GalvoRo.resourceManager.interfaces
{
    public interface IResourceEntry
    {

        int ID { get; set; }

        ResourceType Type { get; set; }

        string OriginalFilename { get; set; }

        string Tags { get; set; }

        string Thumbnail { get; set; }

        string Title { get; set; }

        bool ExternalStore { get; set; }

        void CopyTo(IResourceEntry e);
    }
}
