/*
 * Declares the callback signatures for resource changes, collection changes and keyboard input.
 * Collection callbacks receive a CollectionNode, along with a child node or a resource entry,
 * while resource-change callbacks receive the IDBStore that raised them.
 */
namespace GalvoRo.resourceManager.interfaces
{
    public delegate void OnResourceChangedDelegate(IDBStore sender, IResourceEntry resourceEntry);

    public delegate void OnCollectionAddedDelegate(CollectionNode parent, CollectionNode child);
    public delegate void OnCollectionAddedResourceDelegate(CollectionNode node, IResourceEntry resourceEntry);

    public delegate void OnCollectionRenamedDelegate(CollectionNode node);

    public delegate void OnCollectionRemovedDelegate(CollectionNode node);
    public delegate void OnCollectionRemovedResourceDelegate(CollectionNode node, IResourceEntry resourceEntry);

    public delegate void OnKeyboardPressedHandler(int keyValue, int keyEvent);
}
