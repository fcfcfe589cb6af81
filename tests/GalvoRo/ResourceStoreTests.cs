/*
 * Checks the JSON-file resource database. Entries and collections written through one FileDBStore
 * should come back in a new store opened on the same file. CollectionManager, given a null
 * collection, should put a resource in the root collection both on a first start and after a
 * reload, without making a second root. Removing a collection should take its children with it.
 * Each test works in its own temp folder, so no two tests share a database file.
 */
using System;
using System.IO;
using System.Linq;
using GalvoRo.resourceManager;
using GalvoRo.resourceManager.collectionManager;
using GalvoRo.resourceManager.dbStores;
using GalvoRo.resourceManager.interfaces;
using GalvoRo.resourceManager.serializers;
using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    public class ResourceStoreTests
    {
        [Fact]
        public void StoreSavesAndReloadsAnEntry()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvoro-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string db = Path.Combine(folder, "db.json");

            FileDBStore store = new FileDBStore { Filename = db };
            // The database file does not exist yet; Load is expected to start an empty store on it
            // rather than fail.
            store.Load();
            ResourceEntry entry = new ResourceEntry { ID = 7, Root = folder, Filename = "jingle.wav", OriginalFilename = "jingle.wav", Title = "Jingle", Tags = "news", Type = ResourceType.AUDIO };
            // No save call follows, so the reload below relies on AddResource and AddCollection
            // writing the file themselves.
            store.AddResource(entry);
            CollectionNode root = new CollectionNode("ROOT");
            root.AddResource(entry);
            // A null parent puts the node at the top level of the store's collections.
            store.AddCollection(null, root);

            FileDBStore reloaded = new FileDBStore { Filename = db };
            reloaded.Load();

            // Assert.Single checks there is exactly one item and returns it for the following
            // checks.
            IResourceEntry loaded = Assert.Single(reloaded.GetResources());
            Assert.Equal(7, loaded.ID);
            Assert.Equal("Jingle", loaded.Title);
            Assert.Equal("news", loaded.Tags);
            Assert.Equal(ResourceType.AUDIO, loaded.Type);
            // CompletePath is expected to be Root joined with Filename.
            Assert.Equal(Path.Combine(folder, "jingle.wav"), ((ResourceEntry)loaded).CompletePath);
            CollectionNode collection = Assert.Single(reloaded.Collections);
            Assert.Equal(7, Assert.Single(collection.Resources).ID);
        }

        [Fact]
        public void ResourceGoesToTheRootCollectionOnTheFirstAndTheNextStart()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvoro-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string db = Path.Combine(folder, "db.json");
            ResourceEntry entry = new ResourceEntry { ID = 7, Root = folder, Filename = "jingle.wav", OriginalFilename = "jingle.wav", Title = "Jingle", Type = ResourceType.AUDIO };

            FileDBStore store = new FileDBStore { Filename = db };
            store.Load();
            store.AddResource(entry);
            // A null collection means the root; on this first start the manager has to create it.
            new CollectionManager(folder, store, new StandardSerializer()).AddResourceToCollection(null, entry);

            FileDBStore reloaded = new FileDBStore { Filename = db };
            reloaded.Load();
            // A second manager, on the reloaded store, adds the same entry again and gets back the
            // root node.
            CollectionNode root = new CollectionManager(folder, reloaded, new StandardSerializer()).AddResourceToCollection(null, entry);

            // Assert.Same shows the returned node is the one loaded from the file, not a new root,
            // and the single-resource check shows the entry was not added twice.
            Assert.Same(Assert.Single(reloaded.Collections), root);
            Assert.Equal(7, Assert.Single(root.Resources).ID);
        }

        [Fact]
        public void RemovedCollectionIsNoLongerAChildNorFound()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvoro-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            FileDBStore store = new FileDBStore { Filename = Path.Combine(folder, "db.json") };
            store.Load();
            CollectionManager manager = new CollectionManager(folder, store, new StandardSerializer());
            // Only the manager has run on this new store, so the single collection is the root it
            // made.
            CollectionNode root = store.Collections.Single();
            CollectionNode jingles = manager.AddCollection(root, "JINGLES");
            manager.AddCollection(jingles, "NEWS");

            // NEWS is a child of JINGLES, so removing JINGLES must remove NEWS too.
            manager.RemoveCollection(jingles);

            Assert.Empty(root.Children);
            // FindTreeNode searches the subtree with the predicate; null means neither title is
            // left anywhere under the root.
            Assert.Null(root.FindTreeNode(n => n.Title == "JINGLES" || n.Title == "NEWS"));
            Assert.Same(root, Assert.Single(store.Collections));
        }
    }
}
