/*
 * Keeps a tree of named collections in three places at once: the CollectionNode objects, folders
 * under the collections directory, and the IDBStore. Each collection folder holds a resources.db
 * file containing the serialized IDs of the collection's resources. The operations change the
 * folder, the store and the nodes, then raise the matching event. The constructor loads the
 * parentless root from the store, or creates it when the store has no collections.
 */
using GalvoRo.Extensions;
using GalvoRo.resourceManager.interfaces;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalvoRo.resourceManager.collectionManager
{
    public class CollectionManager : ICollectionManager
    {
        /// <summary>
        /// Name of the subfolder created under the given root path; every collection folder lives
        /// below it.
        /// </summary>
        private const string COLLECTION_NAME = "collections";
        /// <summary>
        /// Holds the serializer's output for the array of resource IDs, one file per collection
        /// folder.
        /// </summary>
        private const string RESOURCES_NAME = "resources.db";
        private CollectionNode root;
        private string RootFolder;
        private ISerializer serializer;
        private IDBStore dbStore;

        public event OnCollectionRemovedDelegate OnCollectionRemoved;
        public event OnCollectionRenamedDelegate OnCollectionRenamed;
        public event OnCollectionAddedDelegate OnCollectionAdded;
        public event OnCollectionAddedResourceDelegate OnCollectionAddedResource;
        public event OnCollectionRemovedResourceDelegate OnCollectionRemovedResource;

        /// <summary>
        /// Creates the root collection only when the store is empty. Otherwise the root is the
        /// first stored collection without a parent.
        /// </summary>
        public CollectionManager(string sRoot, string rootName, IDBStore dbStore, ISerializer serializer)
        {
            RootFolder = Path.Combine(sRoot, COLLECTION_NAME);
            Directory.CreateDirectory(RootFolder);
            this.serializer = serializer;
            this.dbStore = dbStore;
            if (!dbStore.Collections.Any())
                AddCollection(rootName);
            else
                this.root = dbStore.Collections.FirstOrDefault(x => x.Parent == null);
        }
        public CollectionManager(string sRoot, IDBStore dbStore, ISerializer serializer)
            : this(sRoot, "ROOT", dbStore, serializer)
        {
        }

        /// <summary>
        /// Only changes the base path used from now on; existing folders are neither moved nor
        /// copied.
        /// </summary>
        public void UpdateRootFolder(string sRoot)
        {
            RootFolder = Path.Combine(sRoot, COLLECTION_NAME);
            Directory.CreateDirectory(RootFolder);
        }

        /// <summary>
        /// A null parent means the root: the first such call creates the root, and later calls add
        /// a child under it. The store and the event get null as the parent when the root is
        /// created, and the root node otherwise. Folder names are the titles.
        /// </summary>
        public CollectionNode AddCollection(CollectionNode parent, string sName)
        {
            CollectionNode n = null;
            if (parent == null)
            {
                if (this.root == null)
                {
                    n = new CollectionNode(sName);
                    this.root = n;
                    Directory.CreateDirectory(getPathFromNode(n));
                }
                else
                {
                    parent = this.root;
                    n = parent.AddNode(sName);
                    string path = getPathFromNode(n);
                    Directory.CreateDirectory(path);
                }
            }
            else
            {
                n = parent.AddNode(sName);
                string path = getPathFromNode(n);
                Directory.CreateDirectory(path);
            }
            dbStore.AddCollection(parent, n);
            OnCollectionAdded?.Invoke(parent, n);
            return n;
        }
        
        public CollectionNode AddCollection(string sName)
        {
            return AddCollection(null, sName);
        }

        /// <summary>
        /// A null node means the root. The whole resources.db file is rewritten with every resource
        /// ID the node holds after the addition.
        /// </summary>
        public CollectionNode AddResourceToCollection(CollectionNode node, IResourceEntry resourceEntry)
        {
            if (node == null)
                node = root;
            node.AddResource(resourceEntry);
            dbStore.AddResourceToCollection(node, resourceEntry);
            string path = getPathFromNode(node);
            string entryPath = Path.Combine(path, RESOURCES_NAME);
            string jsonEntries = serializer.Serialize(node.Resources.Select(x => x.ID));
            File.WriteAllText(entryPath, jsonEntries);
            OnCollectionAddedResource?.Invoke(node, resourceEntry);
            return node;
        }

        /// <summary>
        /// The folder, the store entry and the link to the parent are removed in that order. The
        /// root has no parent, so it stays in the in-memory tree.
        /// </summary>
        public void RemoveCollection(CollectionNode collection)
        {
            string path = getPathFromNode(collection);
            DirectoryInfo info = new DirectoryInfo(path);
            info.EmptyFolder(true);
            dbStore.RemoveCollection(collection);
            collection.Parent?.RemoveNode(collection);
            OnCollectionRemoved?.Invoke(collection);
        }

        /// <summary>
        /// The folder is located before the title changes, because getPathFromNode builds the path
        /// from the current title. If MoveTo throws, neither the title nor the store is changed.
        /// </summary>
        public void RenameCollection(CollectionNode collection, string sName)
        {
            string path = getPathFromNode(collection);
            DirectoryInfo info = new DirectoryInfo(path);
            info.MoveTo(Path.Combine(info.Parent.FullName, sName));
            collection.Title = sName;
            dbStore.RenameCollection(collection, sName);
            OnCollectionRenamed?.Invoke(collection);
        }

        /// <summary>
        /// Uses the store's collections to find every collection whose resources include this ID,
        /// then removes the resource from each one.
        /// </summary>
        public void RemoveResorceFromAllCollection(IResourceEntry resourceEntry)
        {
            IEnumerable<CollectionNode> targetCollection = dbStore.Collections.Where(x => x.Resources.Select(a => a.ID).Contains(resourceEntry.ID));
            foreach (CollectionNode node in targetCollection)
            {
                RemoveResourceFromCollection(node, resourceEntry);
            }
        }
        /// <summary>
        /// Returns without touching the store or raising the event when the folder or its
        /// resources.db file is missing. Only the first occurrence of the ID is removed from the
        /// file.
        /// </summary>
        public void RemoveResourceFromCollection(CollectionNode collection, IResourceEntry resourceEntry)
        {
            string path = getPathFromNode(collection);
            if (!Directory.Exists(path))
                return;
            string entryPath = Path.Combine(path, RESOURCES_NAME);
            if (!File.Exists(entryPath))
                return;
            string jsonEntries = File.ReadAllText(entryPath);
            var entries = serializer.Deserialize<int[]>(jsonEntries).ToList();
            if (entries.Contains(resourceEntry.ID))
                entries.Remove(resourceEntry.ID);
            jsonEntries = serializer.Serialize(entries);
            File.WriteAllText(entryPath, jsonEntries);

            dbStore.RemoveResourceFromCollection(collection, resourceEntry);
            OnCollectionRemovedResource?.Invoke(collection, resourceEntry);
        }

        /// <summary>
        /// Collects titles from the node up to the root, appends RootFolder and reverses the list.
        /// For B under A under ROOT, [B, A, ROOT, RootFolder] becomes RootFolder/ROOT/A/B.
        /// </summary>
        private string getPathFromNode(CollectionNode node)
        {
            List<string> paths = getFolderTreeForCollection(node);
            paths.Add(RootFolder);
            paths.Reverse();
            return Path.Combine(paths.ToArray<string>());
        }

        /// <summary>
        /// Recurses through Parent, so the list runs from this node up to the root.
        /// </summary>
        private List<string> getFolderTreeForCollection(CollectionNode node)
        {
            List<string> paths = new List<string>();
            paths.Add(node.Title);
            if (node.Parent != null)
            {
                paths.AddRange(getFolderTreeForCollection(node.Parent));
            }
            return paths;
        }
    }
}
