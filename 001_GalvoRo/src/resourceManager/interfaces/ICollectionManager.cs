/*
 * Manages named collections of resources arranged as CollectionNode trees. It adds, renames and
 * removes collections and links resources to them, raising an event for each kind of change.
 */
namespace GalvoRo.resourceManager.interfaces
{
    public interface ICollectionManager
    {
        event OnCollectionRemovedDelegate OnCollectionRemoved;
        event OnCollectionRenamedDelegate OnCollectionRenamed;
        event OnCollectionAddedDelegate OnCollectionAdded;
        event OnCollectionAddedResourceDelegate OnCollectionAddedResource;
        event OnCollectionRemovedResourceDelegate OnCollectionRemovedResource;
        void UpdateRootFolder(string sRoot);
        CollectionNode AddCollection(CollectionNode parent, string sName);
        CollectionNode AddResourceToCollection(CollectionNode node, IResourceEntry resourceEntry);
        void RenameCollection(CollectionNode collection, string sName);
        void RemoveCollection(CollectionNode collection);
        void RemoveResourceFromCollection(CollectionNode collection, IResourceEntry resourceEntry);
        /// <summary>
        /// Detaches a resource from every collection it belongs to, unlike
        /// RemoveResourceFromCollection, which works on one collection.
        /// </summary>
        void RemoveResorceFromAllCollection(IResourceEntry resourceEntry);
    }
}
