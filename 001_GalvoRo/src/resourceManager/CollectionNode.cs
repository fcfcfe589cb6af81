using System;
using System.Collections.Generic;
using System.Linq;
using GalvoRo.resourceManager.interfaces;

namespace GalvoRo.resourceManager
{
    public class CollectionNode
    {
        /// <summary>
        /// Children collection nodes
        /// </summary>
        public IEnumerable<CollectionNode> Children => _children;

        /// <summary>
        /// List of already bounded resources
        /// </summary>
        public IEnumerable<IResourceEntry> Resources => _resourceList;

        /// <summary>
        /// When used as node group is the aggregation information
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Parent node, if Null the node is root
        /// </summary>
        public CollectionNode Parent { get; set; }

        /// <summary>
        /// Node identifier
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// True if Parent == null. root node
        /// </summary>
        public bool IsRoot => Parent == null;

        /// <summary>
        /// True if 0 children are referenced. no more step node
        /// </summary>
        public bool IsLeaf => _children.Count == 0;

        public int Level
        {
            get
            {
                if (IsRoot)
                    return 0;
                return Parent.Level + 1;
            }
        }

        private List<CollectionNode> _children = new List<CollectionNode>();
        private List<IResourceEntry> _resourceList = new List<IResourceEntry>();

        public CollectionNode()
        {
        }

        public CollectionNode(string sTitle) : this(null, sTitle)
        {
        }

        public CollectionNode(CollectionNode parent, string sTitle)
        {
            Title = sTitle;
            GUID = Guid.NewGuid().ToString();
            Parent = parent;
            ElementsIndex = new LinkedList<CollectionNode>();
            ElementsIndex.Add(this);
        }

        /// <summary>
        /// Add a child node
        /// </summary>
        /// <param name="nodeToAdd">CollectionNode</param>
        public CollectionNode AddNode(CollectionNode nodeToAdd)
        {
            _children.Add(nodeToAdd);
            nodeToAdd.Parent = this;

            RegisterChildForSearch(nodeToAdd);
            return nodeToAdd;
        }

        /// <summary>
        /// Creat and add a new child node
        /// </summary>
        /// <param name="sNode"></param>
        public CollectionNode AddNode(string sNode)
        {
            var oNode = new CollectionNode(this, sNode);
            return AddNode(oNode);
        }

        /// <summary>
        /// Remove a child node, and it and its sub nodes from the search
        /// </summary>
        /// <param name="nodeToRemove">CollectionNode</param>
        public void RemoveNode(CollectionNode nodeToRemove)
        {
            _children.Remove(nodeToRemove);
            UnregisterChildForSearch(nodeToRemove);
        }

        /// <summary>
        /// Add a not already added Resource to list
        /// </summary>
        /// <param name="resourceEntry"></param>
        public void AddResource(IResourceEntry resourceEntry)
        {
            // Only one resource box -- ok
            if (!_resourceList.Any(e => e.ID == resourceEntry.ID))
                _resourceList.Add(resourceEntry);
        }

        /// <summary>
        /// Remove an Resource from list
        /// </summary>
        /// <param name="resourceEntry"></param>
        public void RemoveResource(IResourceEntry resourceEntry)
        {
            _resourceList.RemoveAll((e => e.ID == resourceEntry.ID));
        }

        /// <summary>
        /// Fican il riferimento di tutti i sottonodi per velocizzare la ricerca
        /// </summary>
        private ICollection<CollectionNode> ElementsIndex { get; set; }

        /// <summary>
        /// Registra il riferimento al root node in modo da poter cercare l'elemento
        /// su un solo oggetto
        /// </summary>
        /// <param name="node"></param>
        private void RegisterChildForSearch(CollectionNode node)
        {
            if (ElementsIndex == null) return;
            ElementsIndex.Add(node);
            Parent?.RegisterChildForSearch(node);
        }

        /// <summary>
        /// Toglie il nodo e i suoi sottonodi dalla ricerca, fino al root node
        /// </summary>
        /// <param name="node"></param>
        private void UnregisterChildForSearch(CollectionNode node)
        {
            if (ElementsIndex == null || node.ElementsIndex == null) return;
            foreach (CollectionNode n in node.ElementsIndex)
                ElementsIndex.Remove(n);
            Parent?.UnregisterChildForSearch(node);
        }

        /// <summary>
        /// Cerco un nodo in tutto l'albero
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public CollectionNode FindTreeNode(Func<CollectionNode, bool> predicate)
        {
            return ElementsIndex.FirstOrDefault(predicate);
        }

        /// <summary>
        /// Confronta due nodi tramite GUID
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public int CompareTo(CollectionNode currentNode)
        {
            if (currentNode == null)
                return -1;
            return string.Compare(GUID, currentNode.GUID);
        }
    }
}
