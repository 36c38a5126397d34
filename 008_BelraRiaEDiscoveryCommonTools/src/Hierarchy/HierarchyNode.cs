/*
 * Generic tree nodes keep a value, a parent link and a lazily created child list. Assigning
 * Children or calling AddChildren sets each child's Parent to this node. Filter prunes a forest to
 * matching nodes, and BuildHierarchy links flat records into a tree by id and parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools.Hierarchy
{
	public class HierarchyNode<T>
	{
		private List<HierarchyNode<T>> children;

		public T Value { get; set; }

		public HierarchyNode<T> Parent { get; set; }

		public List<HierarchyNode<T>> Children
		{
			get => this.children.NullSafe();
			set
			{
				// Only the new children get their Parent set; children of the replaced list keep
				// pointing here.
				value?.ForEach(ch => ch.Parent = this);
				this.children = value;
			}
		}

		public int ChildrenCount
		{
			get
			{
				if (this.children == null)
				{
					return 0;
				}

				return this.children.Count;
			}
		}

		public HierarchyNode(T value)
		{
			this.Value = value;
		}

		public HierarchyNode<T> AddChildren(params HierarchyNode<T>[] childrenToAdd)
		{
			this.children ??= new List<HierarchyNode<T>>();
			childrenToAdd.ForEach(ch => ch.Parent = this);
			this.children.AddRange(childrenToAdd);
			return this;
		}

		/// <summary>
		/// Matching nodes are kept and their Children are filtered in place, which mutates the
		/// source tree. Matching descendants of an unmatched node are lifted into its place.
		/// </summary>
		public static List<HierarchyNode<T>> Filter(List<HierarchyNode<T>> sourceTree, Func<T, bool> matchFunc)
		{
			var nodeList = new List<HierarchyNode<T>>();

			foreach (var node in sourceTree)
			{
				if (matchFunc(node.Value))
				{
					nodeList.Add(node);
					if (node.ChildrenCount > 0)
					{
						// Example: A(match) with child B(no) and grandchild C(match) gives
						// A.Children = [C], and the setter makes C.Parent = A.
						node.Children = Filter(node.Children, matchFunc);
					}
					
					continue;
				}

				if (node.ChildrenCount > 0)
				{
					nodeList.AddRange(Filter(node.Children, matchFunc));
				}
			}

			return nodeList;
		}

		/// <summary>
		/// A record whose parent id equals its own id is the root. With checkForRoot, there must be
		/// exactly one such root and every parent must be present. Without it, records with missing
		/// parents become root candidates.
		/// </summary>
		public static HierarchyNode<T> BuildHierarchy<TId>(IEnumerable<T> records, Func<T, TId> getId, Func<T, TId> getParentId, bool checkForRoot = true, IEqualityComparer<TId> idsComparer = null)
		{
			// A duplicate id throws here. The dictionary uses idsComparer (the default when null).
			var nodesDict = records.ToDictionary(getId, r => new HierarchyNode<T>(r), idsComparer);
			// No records give null rather than an exception.
			if (nodesDict.Count == 0)
			{
				return null;
			}

			HierarchyNode<T> root = null;
			var rootCandidates = new List<HierarchyNode<T>>();

			// Set after ToDictionary so the self-parent check uses the same equality as the
			// dictionary lookups.
			idsComparer ??= EqualityComparer<TId>.Default;

			foreach (var item in nodesDict)
			{
				var currentId = item.Key;
				var currentNode = item.Value;
				var curRecord = currentNode.Value;
				var parentId = getParentId(curRecord);

				if (idsComparer.Equals(currentId, parentId))
				{
					if (root == null)
					{
						root = currentNode;
					}
					else
					{
						throw new Exception($"There must be only one root. Failed doc {currentId}");
					}

					continue;
				}

				if (nodesDict.TryGetValue(parentId, out var parentNode))
				{
					parentNode.AddChildren(currentNode);
				}
				else
				{
					if (checkForRoot)
					{
						throw new Exception($"Parent {parentId} for document {currentId} is not present.");
					}
					else
					{
						rootCandidates.Add(currentNode);
					}
				}
			}

			if (root == null && checkForRoot)
			{
				throw new Exception("Root is not found");
			}

			// A self-parented root wins; with checkForRoot off, any orphan candidates are then
			// left out of the returned tree.
			if (root != null)
			{
				return root;
			}
			
			if (rootCandidates.Count == 0)
			{
				throw new Exception("Unable to build tree structure - no root or root candidates are present");
			}

			// Exactly one orphan becomes the root; zero or several throw.
			if (rootCandidates.Count == 1)
			{
				return rootCandidates[0];
			}

			throw new Exception("Unable to build tree structure with one root - there are several root candidates");
		}
	}
}
