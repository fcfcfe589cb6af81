/*
 * Stores resource entries as one serialized text file and a tree of collections as a second file
 * beside it, both written through the injected serializer. Load reads the entries first and then
 * the collections, because collection nodes are rebuilt by looking up resource IDs among the
 * loaded entries. Each mutating method changes the in-memory list and then rewrites the whole
 * matching file at once. Collections are kept as one flat list holding nodes at every depth; the
 * parent and child links between them are rebuilt from saved parent GUIDs.
 */
using GalvoRo.resourceManager.interfaces;
using GalvoRo.resourceManager.serializers;
using GalvoRo.IO.FileManagement;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using GalvoRo.Logger;

namespace GalvoRo.resourceManager.dbStores
{
    public class FileDBStore : IDBStore
    {
        /// <summary>
        /// Stays null until Load or AddResource runs; GetResources returns null while it is unset.
        /// </summary>
        List<IResourceEntry> resourceList = null;
        bool loadFailed = false;

        public IEnumerable<CollectionNode> Collections => collections;
        /// <summary>
        /// Flat list of every node at every depth, not only the roots, so lookups by GUID reach
        /// nested collections.
        /// </summary>
        private List <CollectionNode> collections = null;

        public string Filename
        {
            get;
            set;
        }
        IResourceCreator creator = null;
        ISerializer serializer = null;
        /// <summary>
        /// Same path and name as Filename with the extension swapped, so "db.json" gives "db.coll".
        /// </summary>
        public string CollectionFilename
        {
            get
            {
                return Path.ChangeExtension(Filename, ".coll");
            }
        }

        public int TotalResources
        {
            get
            {
                // Counts every stored entry, ignoring any filter.
                return resourceList.Count;
            }
        }

        public FileDBStore(IResourceCreator creator, ISerializer serializer)
        {
            collections = new List<CollectionNode>();
            this.creator = creator;
            this.serializer = serializer;
        }

        /// <summary>
        /// Uses the default creator and serializer.
        /// </summary>
        public FileDBStore() : this(new ResourceEntryCreator (), new StandardSerializer())
        {           
        }

        public void AddCollection(CollectionNode parent,CollectionNode node)
        {
            if (collections == null)
                collections = new List<CollectionNode>();
            collections.Add(node);
            saveCollection();
        }

        public void AddResourceToCollection(CollectionNode node, IResourceEntry resourceEntry)
        {
            saveCollection();
        }

        public void AddResource(IResourceEntry resourceEntry)
        {
            if (resourceList == null)
                resourceList = new List<IResourceEntry>();
            // The file is rewritten on every add, so a failed write surfaces here rather than
            // later.
            resourceList.Add(resourceEntry);
            Save();
        }

        public void RemoveResource(IResourceEntry resourceEntry)
        {
            // Removes every entry sharing the ID, so duplicates added under one ID all go
            // together.
            resourceList.RemoveAll(x => x.ID == resourceEntry.ID);
            Save();
        }

        public void UpdateResource(IResourceEntry updatedResource)
        {
            var entry = resourceList.FirstOrDefault(x => x.ID == updatedResource.ID);

            if (entry == null)
                return;
            // The stored object is kept and receives the new values, so references already held
            // elsewhere see the update.
            updatedResource.CopyTo(entry);
            Save();
        }

        /// <summary>
        /// Page is zero-based and counts only entries that pass the filter; totalItems ends as the
        /// number of all matches, not just the page.
        /// </summary>
        public IEnumerable<IResourceEntry> GetResources(int page, int count,Func<IResourceEntry, bool> dbFilter, out int totalItems, out int totalPages)
        {
            totalPages = 1;
            totalItems = 0;
            if (resourceList == null)
                return null;
            var results = new List<IResourceEntry>();
            // A zero or negative page size returns an empty list with totalItems left at 0.
            if (count <= 0)
                return results;
            int skipItems = page * count;
            for (int i=0;i<resourceList.Count;i++)
            {
                //Apply filters
                if (dbFilter == null || dbFilter(resourceList[i]))
                {
                    // With page 2 and count 10, skipItems is 20, so the 21st to 30th matching
                    // entries are returned while the loop keeps counting the rest.
                    if (totalItems >= skipItems && totalItems< skipItems+count)
                      results.Add(resourceList[i]);
                    totalItems++;
                }
            }
            // Rounded up, at least one, computed from all matches.
            totalPages = Math.Max(1, (totalItems / count) + (totalItems % count == 0 ? 0 : 1));
            return results;
        }

        public IEnumerable<IResourceEntry> GetResources(int page, int count, out int totalItems, out int totalPages)
        {
            return GetResources(page, count, null, out totalItems, out totalPages);
        }

        public IEnumerable<IResourceEntry> GetResources()
        {
            return resourceList;
        }

        /// <summary>
        /// Serializes the entire list through the creator and overwrites Filename in one write.
        /// </summary>
        public void Save()
        {
            if (loadFailed)
            {
                LoggerEngine.Instance.AppendError($"File {Filename} was not saved because it could not be loaded.");
                return;
            }
            var textFile = creator.FromList(serializer, resourceList);
            File.WriteAllText(Filename, textFile);
        }

        public void Load()
        {
            try
            {
                if (File.Exists(Filename))
                {
                    string textCode = File.ReadAllText(Filename);
                    // Collections are loaded only after this line, since their resource IDs must
                    // be matched against this list.
                    resourceList = creator.ToList(serializer, textCode);
                }
                else
                {
                    resourceList = new List<IResourceEntry>();
                }
                loadCollections();
                loadFailed = false;
            }
            catch (Exception ex)
            {
                loadFailed = true;
                // On any failure the entries are reset to empty while collections keep whatever
                // they held before.
                LoggerEngine.Instance.AppendError($"Error loading file {Filename}. Message: {ex.Message}");
                resourceList = new List<IResourceEntry>();
            }
        }

        private void loadCollections()
        {
            
            if (File.Exists(CollectionFilename))
            {
                string textCode = File.ReadAllText(CollectionFilename);
                // Each saved item is a flat record, and the tree is rebuilt in the two passes
                // below.
                var dbCollections = serializer.Deserialize<List<DBCollectionItem>>(textCode);
                collections = new List<CollectionNode>();
                foreach (var item in dbCollections)
                {
                    CollectionNode node = new CollectionNode();
                    node.GUID = item.GUID;
                    node.Title = item.Title;
                    // Resource IDs with no matching entry are dropped without notice.
                    foreach (var resourceID in item.Resources)
                    {
                        var res = resourceList.FirstOrDefault(r => r.ID == resourceID);
                        if (res != null)
                            node.AddResource(res);
                    }

                    collections.Add(node);
                }
                // A second pass is needed because a child may appear before its parent in the
                // saved list; all nodes exist before any link is made.
                foreach (var item in dbCollections)
                {
                    // Roots are saved with an empty ParentGUID by saveCollection, which is what
                    // this test relies on.
                    if (item.ParentGUID != String.Empty)
                    {
                        var parent = collections.FirstOrDefault(x => x.GUID == item.ParentGUID);
                        var child = collections.FirstOrDefault(x => x.GUID == item.GUID);
                        parent.AddNode(child);
                    }
                }
            }
            else
            {
                collections = new List<CollectionNode>();
            }
        }

        private void saveCollection()
        {
            if (loadFailed)
            {
                LoggerEngine.Instance.AppendError($"File {CollectionFilename} was not saved because it could not be loaded.");
                return;
            }
            // Flattens every node to its GUID, title, parent GUID and resource IDs, writing an
            // empty parent for roots.
            var nodes = collections.Select(x=>new DBCollectionItem
            {
                GUID=x.GUID,
                Title=x.Title,
                ParentGUID=x.IsRoot?"": x.Parent.GUID,
                Resources=x.Resources.Select ( r=> r.ID).ToArray()
             }
            );
            var text=serializer.Serialize(nodes);
            File.WriteAllText(CollectionFilename, text);
        }

        /// <summary>
        /// Finds the stored node by GUID, so a caller's separate copy with the same GUID still
        /// works; an unknown GUID is ignored without saving.
        /// </summary>
        public void RemoveResourceFromCollection(CollectionNode collection, IResourceEntry resourceEntry)
        {
            var node = collections.FirstOrDefault(x => x.GUID == collection.GUID);
            if (node == null)
                return;
            node.RemoveResource(resourceEntry);
            saveCollection();
        }

        public void RenameCollection(CollectionNode collection, string sName)
        {
            var node = collections.FirstOrDefault(x => x.GUID == collection.GUID);
            if (node == null)
                return;
            node.Title = sName;
            saveCollection();
        }

        public void RemoveCollection(CollectionNode collection)
        {
            internalRemoveCollection(collection);
            saveCollection();
        }

        /// <summary>
        /// Recursion removes grandchildren before their parent, clearing a whole subtree from the
        /// flat list.
        /// </summary>
        public void internalRemoveCollection(CollectionNode collection)
        {
            var node = collections.FirstOrDefault(x => x.GUID == collection.GUID);
            if (node == null)
                return;
            foreach (var child in node.Children)
            {
                internalRemoveCollection(child);
                collections.RemoveAll(x => x.GUID == child.GUID);
            }
            collections.RemoveAll(x => x.GUID == collection.GUID);
        }

        /// <summary>
        /// On-disk shape of one collection node, linking to its parent and resources by GUID and ID
        /// only.
        /// </summary>
        private class DBCollectionItem
        {
            public int[] Resources { get; set; }
            public string Title { get; set; }
            public string ParentGUID { get; set; }
            public string GUID { get; set; }
        }
    }
}
