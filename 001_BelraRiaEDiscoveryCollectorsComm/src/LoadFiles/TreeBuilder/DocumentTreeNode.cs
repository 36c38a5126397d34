/*
 * A node in a document family tree. It keeps its parent, adds itself to its parent's child list
 * when constructed, and holds at most one document, set through AddDocument. Root follows parent
 * links upward, and NodeComplete checks recursively that this node and every descendant has a
 * document.
 */
using System.Collections.Generic;
using System.Linq;
using BelraRia.LargePaths;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles.TreeBuilder
{
	public class DocumentTreeNode<TNode> where TNode : class
	{
		public string Id { get; }
		public TNode NodeDocument { get; private set; }
		private readonly DocumentTreeNode<TNode> parent;
		private readonly List<DocumentTreeNode<TNode>> children = new List<DocumentTreeNode<TNode>>();
		public bool IsCollected { get; set; }
		private readonly object addToTreeLock = new object();

		public DocumentTreeNode(DocumentTreeNode<TNode> parentNode, string id)
		{
			NodeDocument = null;
			Id = id;
			parent = parentNode;
			if (parentNode != null)
			{
				parentNode.children.Add(this);
			}
		}

		public DocumentTreeNode(TNode document)
		{
			NodeDocument = document;
		}

		/// <summary>
		/// The lock makes the null check and the assignment one step, so when calls race only the
		/// first succeeds and the others return false.
		/// </summary>
		public bool AddDocument(TNode doc)
		{
			lock (addToTreeLock)
			{
				if (NodeDocument == null)
				{
					NodeDocument = doc;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Evaluated lazily over the live child list, so it also shows children added after the
		/// call.
		/// </summary>
		public IEnumerable<TNode> GetChilDocument()
		{
			return children.Select(n => n.NodeDocument);
		}

		public IEnumerable<DocumentTreeNode<TNode>> GetChildren()
		{
			return children.Select(item => item);
		}

		public bool HasParent()
		{
			return parent != null;
		}

		public bool HasChildren()
		{
			return children.Count > 0;
		}

		public DocumentTreeNode<TNode> Root()
		{
			DocumentTreeNode<TNode> node = this;
			while (node.parent != null)
			{
				node = node.parent;
			}
			return node;
		}

		/// <summary>
		/// A leaf is complete once it has a document; the recursion goes as deep as the tree.
		/// </summary>
		public bool NodeComplete()
		{
			if (NodeDocument == null)
			{
				return false;
			}
			foreach (var node in children)
			{
				if (!node.NodeComplete())
				{
					return false;
				}
			}

			return true;
		}
	}
}
