using System;
using System.IO;
using GalvoRo.resourceManager.attributes;
using GalvoRo.resourceManager.interfaces;

namespace GalvoRo.resourceManager
{
    public class ResourceEntry : IResourceEntry
    {
        /// <summary>
        /// Unique ID of element
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Media folder
        /// </summary>
        public string Root { get; set; }

        /// <summary>
        /// Resource type
        /// </summary>
        public ResourceType Type { get; set; }

        /// <summary>
        /// Contains the physical file loading address Root + Source
        /// </summary>
        [SerializeIgnore]
        public string CompletePath
        {
            get
            {
                // Each explicitly managed type as not all have Source
                if (ExternalStore)
                {
                    return Filename;
                }
                else if (Type == ResourceType.IMAGE_SEQUENCE)
                {
                    return Path.Combine(Root, ResourceEntryCreator.SequenceFolder, OriginalFilename);
                }
                else
                {
                    return Path.Combine(Root, Filename);
                }
            }
        }

        /// <summary>
        /// Source file name
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// OriginalFilename file name
        /// </summary>
        public string OriginalFilename { get; set; }

        /// <summary>
        /// Thumbnail file name
        /// </summary>
        public string Thumbnail { get; set; }

        /// <summary>
        /// Contains the physical loading address of the Thumbnail Root + Thumbnail
        /// </summary>
        [SerializeIgnore] public string ThumbnailCompletePath => Path.Combine(Root, Thumbnail);

        /// <summary>
        /// True if file has been activated outside of default managed folder
        /// </summary>
        public bool ExternalStore { get; set; }

        /// <summary>
        /// Ricerca con tags
        /// </summary>
        public string Tags { get; set; }

        /// <summary>
        /// Titolo o nome display
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// file extra che una risorsa può gestire (es. json per le gcode)
        /// </summary>
        public string ExtraFile { get; set; }

        /// <summary>
        /// Data di caricamento/import del file xx-xx-xx hh:mm:ss
        /// </summary>
        public DateTime ImportDateTime { get; set; }

        public ResourceEntry()
        {
            ImportDateTime = System.DateTime.Now;
        }

        /// <summary>
        /// copia da me verso esterno
        /// </summary>
        /// <param name="e"></param>
        public void CopyTo(IResourceEntry e)
        {
            if (e == null) return;
            if (!(e is ResourceEntry entry)) return;

            entry.Filename = Filename;
            entry.Tags = Tags;
            entry.Root = Root;
            entry.Title = Title;
            entry.Root = Root;
            entry.Type = Type;
            entry.OriginalFilename = OriginalFilename;
            entry.ExtraFile = ExtraFile;
            entry.ExternalStore = ExternalStore;
            entry.Thumbnail = Thumbnail;
        }
    }
}
