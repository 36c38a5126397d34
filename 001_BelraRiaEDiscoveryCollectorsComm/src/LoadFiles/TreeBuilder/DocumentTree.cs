/*
 * Groups documents into parent-child families by id and hands each family out once all its
 * documents have arrived. AddNode must run for a parent before its children, and for every node
 * before CompleteAndCollectTree attaches that node's document. When the root and all its
 * descendants hold documents, the event fires, the whole family leaves the lookup, and the root is
 * returned. Ids are stored as UTF-8 byte arrays under a content-based comparer, so equal strings
 * find the same node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles.TreeBuilder
{
	public class DocumentTree<T> where T : class
	{
		public event Action<DocumentTreeNode<T>> DocumentHierachyCompleteEvent;

		/// <summary>
		/// Counts only nodes still waiting; the nodes of a collected family no longer count.
		/// </summary>
		public int Count => nodesHash.Count;

		private readonly Dictionary<byte[], DocumentTreeNode<T>> nodesHash = new Dictionary<byte[], DocumentTreeNode<T>>(new BytesIndexKeyComparer());
		private readonly IEnumerable<T> emptyDocumentCollection = new T[0];

		public void AddNode(string parentId, string nodeId)
		{
			if (string.IsNullOrEmpty(nodeId))
			{
				throw new ArgumentException("Cannot add a node with an empty id to the document tree");
			}
			
			DocumentTreeNode<T> parent = null;
			// An empty, whitespace or self-referencing parent id makes the node a root, so a
			// family's first record may name itself as its parent.
			if (!string.IsNullOrWhiteSpace(parentId) && parentId != nodeId)
			{
				var parentIdBytes = BytesIndexKeyComparer.GetBytesFromString(parentId);
				if (!nodesHash.TryGetValue(parentIdBytes, out parent))
				{
					throw new ArgumentException("Did not find parent node with id '" + parentId + "' in the document tree");
				}
			}

			var nodeIdbytes = BytesIndexKeyComparer.GetBytesFromString(nodeId);
			// Ids of collected families have been removed, so such an id can be added again as a
			// new node.
			if (nodesHash.TryGetValue(nodeIdbytes, out _))
			{
				throw new ArgumentException("There is already a node with id '" + nodeId + "' in the document tree");
			}
			nodesHash.Add(nodeIdbytes, new DocumentTreeNode<T>(parent, nodeId));
		}

		public DocumentTreeNode<T> CompleteAndCollectTree(string id, T doc)
		{
			if (doc == null)
			{
				throw new InvalidOperationException("Cannot add a null document to the document tree node (document id '" + id + "')");
			}
			var idBytes = BytesIndexKeyComparer.GetBytesFromString(id);
			if (!nodesHash.TryGetValue(idBytes, out DocumentTreeNode<T> node))
			{
				throw new InvalidOperationException("Did not find id '" + id + "' in the document tree");
			}
			// A second document for the same id is refused here.
			if (!node.AddDocument(doc))
			{
				throw new InvalidOperationException("Duplicate record");
			}

			DocumentTreeNode<T> root = node.Root();
			// Returns null until every node reachable from the root has a document; whichever
			// document arrives last completes the family.
			if (!root.NodeComplete())
			{
				return null;
			}
			DocumentHierachyCompleteEvent?.Invoke(root);

			RemoveFamilyNodesFromKeyLookUp(BytesIndexKeyComparer.GetBytesFromString(root.Id));
			return root;
		}

		public DocumentTreeNode<T> GetNode(string nodeId)
		{
			var idBytes = BytesIndexKeyComparer.GetBytesFromString(nodeId);
			if (nodesHash.TryGetValue(idBytes, out DocumentTreeNode<T> node)) 
			{
				return node;
			}
			return null;
		}

		/// <summary>
		/// False both for an unknown id and for a node without children.
		/// </summary>
		public bool DocumentHasChildren(string id)
		{
			var idBytes = BytesIndexKeyComparer.GetBytesFromString(id);
			return 
				nodesHash.TryGetValue(idBytes, out DocumentTreeNode<T> node) && 
				node.HasChildren();
		}

		/// <summary>
		/// Children still waiting for their document contribute null entries; an unknown id yields
		/// the shared empty array.
		/// </summary>
		public IEnumerable<T> ChildNodeDocuments(string id)
		{
			var idBytes = BytesIndexKeyComparer.GetBytesFromString(id);
			if (nodesHash.TryGetValue(idBytes, out DocumentTreeNode<T> node))
			{
				return node.GetChilDocument();
			}
			return emptyDocumentCollection;
		}

		/// <summary>
		/// Walks breadth-first through the child lists, removing ids only from the lookup; the
		/// nodes themselves stay linked under the returned root.
		/// </summary>
		private void RemoveFamilyNodesFromKeyLookUp(byte[] id)
		{
			var queue = new Queue<DocumentTreeNode<T>>();
			queue.Enqueue(nodesHash[id]);
			while (queue.Any())
			{
				DocumentTreeNode<T> current = queue.Dequeue();
				nodesHash.Remove(BytesIndexKeyComparer.GetBytesFromString(current.Id));
				foreach (DocumentTreeNode<T> child in current.GetChildren())
				{
					queue.Enqueue(child);
				}
			}
		}

		internal class BytesIndexKeyComparer : IEqualityComparer<byte[]>
		{
			private static readonly EqualityComparer<byte> ElementComparer = EqualityComparer<byte>.Default;
			public bool Equals(byte[] x, byte[] y)
			{
				return x.SequenceEqual(y);
			}

			/// <summary>
			/// Starts at 17 and folds in each byte as result * 31 + byte, wrapping on overflow in
			/// the default unchecked context; {1, 2} gives (17 * 31 + 1) * 31 + 2 = 16370.
			/// </summary>
			public int GetHashCode(byte[] obj)
			{
				if (obj == null)
				{
					return 0;
				}
				int result = 17;
				foreach (byte b in obj)
				{
					result = result * 31 + ElementComparer.GetHashCode(b);
				}
				return result;
			}

			public static byte[] GetBytesFromString(string key)
			{
				return Encoding.UTF8.GetBytes(key);
			}

			public static string GetStringFromBytes(byte[] keyBytes)
			{
				return Encoding.UTF8.GetString(keyBytes);
			}
		}
	}
}
