/*
 * Tracks families of documents whose ids are registered before their objects arrive, and reports
 * each family once every member has its object. An id is added as a family root under a root keyed
 * by the empty string, or as a child of an existing id. It can also wait under a holder keyed
 * "DetachedNodes" until AddChildNode claims it. AddDocument fills a node and checks its family
 * root; once the root and all its descendants are filled, DocumentHierachyCompleteEvent fires with
 * the root id and the family is removed from both lookup tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Collectors.Common
{
    /// <summary>
    /// Event data for a completed family; Id is the id of the family root.
    /// </summary>
    public class DocumentFamilyTreeArgs : EventArgs
    {
        private readonly string id;
        public string Id => id;

        public DocumentFamilyTreeArgs(string id)
        {
            this.id = id;
        }
    }

    public class DocumentFamilyTree<T> where T : class
    {
        /// <summary>
        /// Raised before the family's nodes are removed, so handlers can still read them through
        /// GetDocument and ChildNodeDocuments.
        /// </summary>
        public event EventHandler<DocumentFamilyTreeArgs> DocumentHierachyCompleteEvent;

        /// <summary>
        /// Every node keyed by id, including both holder nodes; an id can appear only once across
        /// all families.
        /// </summary>
        private Dictionary<string, DocumentFamilyTreeNode> nodesHash = new Dictionary<string, DocumentFamilyTreeNode>();
        /// <summary>
        /// Reverse lookup from a document to its node id, filled by AddDocument and cleared along
        /// with the family.
        /// </summary>
        private readonly Dictionary<T, string> itemsHash = new Dictionary<T, string>();
        private readonly IEnumerable<T> emptyDocumentCollection = new T[0];

        public DocumentFamilyTree()
        {
            AddRootNodes();
        }

        /// <summary>
        /// The node hangs under the empty-string root, which is where GetFamilyRootNode stops. An
        /// id already present makes nodesHash.Add throw.
        /// </summary>
        public void AddFamilyRoot(string id)
        {
            DocumentFamilyTreeNode rootNode = null;
            if (!nodesHash.TryGetValue(string.Empty, out rootNode))
            {
                throw new ArgumentException("Failed to get the root node");
            }
            DocumentFamilyTreeNode node = new DocumentFamilyTreeNode(rootNode, id);
            nodesHash.Add(id, node);
        }

        /// <summary>
        /// An id already under the holder throws. An id already placed elsewhere is left as it is,
        /// and the call does nothing.
        /// </summary>
        public void AddDetachedNode(string id)
        {
            DocumentFamilyTreeNode detachedNodes = DetachedNodes;
            if (nodesHash.TryGetValue(id, out DocumentFamilyTreeNode node))
            {
                if (node.ParentId != detachedNodes.Id)
                    return;
                else
                    throw new ArgumentException("There is already a node with id '" + id + "' in the root");
            }
            nodesHash.Add(id, new DocumentFamilyTreeNode(detachedNodes, id));
        }

        private DocumentFamilyTreeNode DetachedNodes
        {
            get
            {
                DocumentFamilyTreeNode rootNode = null;
                if (!nodesHash.TryGetValue("DetachedNodes", out rootNode))
                {
                    throw new ArgumentException("Did not find a root node");
                }
                return rootNode;
            }
        }

        /// <summary>
        /// For an existing nodeId there are three outcomes: the same parent does nothing, a node
        /// under the detached holder is moved to parentNode, and any other parent throws. A new
        /// nodeId is created under parentNode.
        /// </summary>
        public void AddChildNode(string parentId, string nodeId)
        {
            DocumentFamilyTreeNode parentNode = null;
            if (!nodesHash.TryGetValue(parentId, out parentNode) && parentId != string.Empty)
            {
                throw new ArgumentException("Did not find a parent document with id '" + parentId + "' in the document family tree");
            }
            DocumentFamilyTreeNode node = null;
            if (nodesHash.TryGetValue(nodeId, out node))
            {
                if (node.ParentId == parentNode.Id)
                {
                    return;
                }
                if (node.ParentId == DetachedNodes.Id)
                {
                    // The node now belongs to parentNode's family and counts toward that family's
                    // completeness.
                    DetachedNodes.AttachChild(parentNode, node);
                    return;
                }
                throw new ArgumentException("There is already a node with id '" + nodeId + "' in the document family tree");
            }
            nodesHash.Add(nodeId, new DocumentFamilyTreeNode(parentNode, nodeId));
        }

        /// <summary>
        /// The projection is lazy over the holder's live child list, so it reflects the children at
        /// enumeration time, not at call time.
        /// </summary>
        public IEnumerable<string> GetDetachedNodes()
        {
            return DetachedNodes.GetChildNodes().Select(x => x.Id);
        }

        public void AddDocument(string id, T doc)
        {
            if (doc == null)
            {
                throw new InvalidOperationException("Cannot add a null document to the document family tree node (id '" + id + "')");
            }
            if (nodesHash.TryGetValue(id, out DocumentFamilyTreeNode node))
            {
                node.AddDocument(doc);
                // Dictionary.Add throws if the same document object is already in the tree.
                itemsHash.Add(doc, id);
                // For a node under the detached holder, the walk ends at the holder itself. Its
                // flag starts false, so detached nodes never complete a family.
                DocumentFamilyTreeNode rootNode = node.GetFamilyRootNode();
                // NodeComplete checks the whole family recursively, so the event fires on the
                // AddDocument call that fills the last missing node, whatever its depth.
                if (rootNode.NodeComplete())
                {
                    // All child nodes are filled, raise event and remove the document tree
                    OnDocumentStructureComplete(rootNode);
                }
            }
            else
            {
                throw new InvalidOperationException("Did not find id '" + id + "' in the document family tree");
            }
        }

        public string GetDocumentId(T item)
        {
            if (itemsHash.TryGetValue(item, out string documentId))
            {
                return documentId;
            }
            throw new ArgumentException("Did not find document in the document family tree");
        }

        /// <summary>
        /// Returns null for a node that is registered but not yet filled; an unknown id throws.
        /// </summary>
        public T GetDocument(string nodeId)
        {
            if (nodesHash.TryGetValue(nodeId, out DocumentFamilyTreeNode node))
            {
                return node.NodeDocument;
            }
            throw new ArgumentException("Did not find a document with id '" + nodeId + "' in the document family tree");
        }

        public bool DocumentHasChildren(string id)
        {
            DocumentFamilyTreeNode existingNode = null;
            return nodesHash.TryGetValue(id, out existingNode) && existingNode.HasChildren();
        }

        /// <summary>
        /// Lazy over the node's live child list, with null entries for children that have no
        /// document yet. An unknown id gives an empty sequence.
        /// </summary>
        public IEnumerable<T> ChildNodeDocuments(string id)
        {
            if (nodesHash.TryGetValue(id, out DocumentFamilyTreeNode node))
            {
                return node.GetChilDocuments();
            }
            return emptyDocumentCollection;
        }

        /// <summary>
        /// Ids still waiting for their document are included.
        /// </summary>
        public IList<string> GetDocuments()
        {
            // Returns all ids still in the tree, minus the empty root key and the detached holder.
            var roots = nodesHash.Select(n => n.Key).ToList();
            roots.Remove(string.Empty);
            roots.Remove(DetachedNodes.Id);
            return roots;
        }

        public bool IsNodeInTree(string id)
        {
            DocumentFamilyTreeNode node = null;
            return nodesHash.TryGetValue(id, out node);
        }

        private void OnDocumentStructureComplete(DocumentFamilyTreeNode node)
        {
            DocumentHierachyCompleteEvent?.Invoke(this, new DocumentFamilyTreeArgs(node.Id));
            RemoveDocumentHierarchy(node.Id);
        }

        /// <summary>
        /// First unlinks the node from its parent, which for a family root is the empty-string
        /// root. It then walks the subtree breadth-first, dropping each node from nodesHash and its
        /// document from itemsHash.
        /// </summary>
        private void RemoveDocumentHierarchy(string id)
        {
            if (nodesHash.TryGetValue(id, out var parentNode))
            {
                // remove document and child documents from document linking tree
                Queue<DocumentFamilyTreeNode> items = new Queue<DocumentFamilyTreeNode>();
                // First, remove the node from the parent list of children
                if (nodesHash.TryGetValue(parentNode.ParentId, out var actualParentNode))
                {
                    actualParentNode.RemoveChild(parentNode);
                }
                items.Enqueue(parentNode);
                while (items.Count > 0)
                {
                    DocumentFamilyTreeNode item = items.Dequeue();
                    RemoveDocumentItem(item);
                    foreach (var childItem in item.GetChildNodes())
                    {
                        items.Enqueue(childItem);
                    }
                }
            }
        }

        /// <summary>
        /// A node without a document has no itemsHash entry, so only its nodesHash entry is
        /// removed.
        /// </summary>
        private void RemoveDocumentItem([NotNull] DocumentFamilyTreeNode item)
        {
            nodesHash.Remove(item.Id);
            if (item.NodeDocument == null)
                return;
            itemsHash.Remove(item.NodeDocument);
        }

        /// <summary>
        /// Both holders have no parent. The empty-string root starts complete and the detached
        /// holder starts incomplete, which keeps families under the holder from ever completing.
        /// </summary>
        private void AddRootNodes()
        {
            nodesHash.Add(string.Empty, DocumentFamilyTreeNode.DocumentFamilyTreeNodeRoot(string.Empty));
            // This tree contains documents from multiple root documents. Also detaches are collected in this root node
            nodesHash.Add("DetachedNodes", DocumentFamilyTreeNode.DocumentFamilyTreeNodeRoot("DetachedNodes", false));
        }

        /// <summary>
        /// One id with its optional document, its parent and its children. For ordinary nodes,
        /// complete turns true only when a document is set.
        /// </summary>
        private class DocumentFamilyTreeNode
        {
            private T document;
            private DocumentFamilyTreeNode parent;
            private List<DocumentFamilyTreeNode> children = new List<DocumentFamilyTreeNode>();
            private bool complete;
            public string Id {get; }
            public T NodeDocument => document;
            public string ParentId => parent.Id;

            public DocumentFamilyTreeNode(DocumentFamilyTreeNode parentNode, string id)
            {
                Id = id;
                parent = parentNode;
                if (parentNode != null)
                {
                    parentNode.children.Add(this);
                }
            }

            public static DocumentFamilyTreeNode DocumentFamilyTreeNodeRoot(string id, bool complete = true)
            {
                return new DocumentFamilyTreeNode(null, id) {complete = complete};
            }

            /// <summary>
            /// Sets the parent and appends the node, but does not remove it from an earlier
            /// parent's list; AttachChild does that.
            /// </summary>
            public void Add(DocumentFamilyTreeNode node)
            {
                node.parent = this;
                children.Add(node);
            }

            public void AddDocument(T doc)
            {
                document = doc;
                complete = true;
            }

            public IEnumerable<DocumentFamilyTreeNode> GetChildNodes()
            {
                return children;
            }

            public IEnumerable<T> GetChilDocuments()
            {
                return children.Select(n => n.document);
            }

            public bool HasChildren()
            {
                return children.Count > 0;
            }

            /// <summary>
            /// Climbs until the parent is the empty-string root or there is no parent. A family
            /// root returns itself, and so does a holder.
            /// </summary>
            public DocumentFamilyTreeNode GetFamilyRootNode()
            {
                var node = this;
                while (node.parent != null && node.parent.Id != String.Empty)
                {
                    node = node.parent;
                }
                return node;
            }

            public bool NodeComplete()
            {
                bool childrenComplete = this.children.All(item => item.NodeComplete());
                return complete && childrenComplete;
            }

            public void RemoveChild(DocumentFamilyTreeNode node)
            {
                // When no child has that id, SingleOrDefault gives null and removing null leaves
                // the list unchanged; two children with the same id would make it throw.
                DocumentFamilyTreeNode existingChild = children.SingleOrDefault(x => x.Id == node.Id);
                children.Remove(existingChild);
            }

            /// <summary>
            /// Called on the detached holder: the node moves under parentNode and is dropped from
            /// this holder's children.
            /// </summary>
            public void AttachChild(DocumentFamilyTreeNode parentNode, DocumentFamilyTreeNode node)
            {
                node.parent = parentNode;
                parentNode.Add(node);
                RemoveChild(node);
            }
        }
    }
}
