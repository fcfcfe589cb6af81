using System;
using System.Collections.Generic;
using System.Linq;

namespace GalvoRo.resourceManager.interfaces
{
    public interface IDBStore
    {
        #region [ Collections' folders methods ]
        IEnumerable<CollectionNode> Collections { get; }

        void AddResource(IResourceEntry resourceEntry);
        /// <summary>
        /// Gets the list of stored resources in the (offset) page, considering a number of item that will be displayed for single page (count).
        /// </summary>
        /// <param name="page">The requested page</param>
        /// <param name="count">How many items are contained in the page</param>
        /// <param name="dbFilter">A filter that will be applied to the query</param>
        /// <param name="totalItems">The total numbers of items without limit</param>
        /// <param name="totalPages">The total numbers of page for the given count</param>
        /// <returns>The list of the requested IResourceEntry from the DB</returns>
        IEnumerable<IResourceEntry> GetResources(int page, int count, Func<IResourceEntry, bool> dbFilter, out int totalItems, out int totalPages);
        /// <summary>
        /// Gets the list of all stored resources in the (offset) page, considering a number of item that will be displayed for single page (count).
        /// </summary>
        /// <param name="page">The requested page</param>
        /// <param name="count">How many items are contained in the page</param>
        /// <param name="totalItems">The total numbers of items without limit</param>
        /// <param name="totalPages">The total numbers of page for the given count</param>
        /// <returns>The list of the requested IResourceEntry from the DB</returns>
        IEnumerable<IResourceEntry> GetResources(int page, int count, out int totalItems, out int totalPages);
        /// <summary>
        /// Returns the complete list without pagination.
        /// </summary>
        /// <returns>The complete list of stored resources</returns>
        IEnumerable<IResourceEntry> GetResources();

        void UpdateResource(IResourceEntry updatedResource);
        void RemoveResource(IResourceEntry resourceEntry);
        #endregion

        #region [ Collection definition methods ]
        void AddCollection(CollectionNode parent, CollectionNode node);
        void AddResourceToCollection(CollectionNode node, IResourceEntry resourceEntry);
        void RemoveResourceFromCollection(CollectionNode collection, IResourceEntry resourceEntry);
        void RenameCollection(CollectionNode collection, string sName);
        void RemoveCollection(CollectionNode collection);
        #endregion
    }
}
