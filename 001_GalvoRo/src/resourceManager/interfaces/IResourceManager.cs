/*
 * Front end for stored resources. It adds a file by path with a title and tags, optionally copying
 * it, looks up and removes entries by numeric id, and raises an event on each add, update or
 * removal.
 */
namespace GalvoRo.resourceManager.interfaces
{
    public interface IResourceManager
    {
        event OnResourceChangedDelegate OnResourceAdded;
        event OnResourceChangedDelegate OnResourceUpdated;
        event OnResourceChangedDelegate OnResourceRemoved;
        string RootFolder { get; }
        bool RenameResource { get; set; }
        bool PurgeAllResources { get; set; }
        bool UseNumericForTitle { get; set; }
        IResourceEntry GetResource(int iID);
        void RemoveResource(int iID);
        int AddResource(string sResourcePath,string title,string sTags,bool bCopy);
    }
}
