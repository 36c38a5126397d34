/*
 * Read-only tree node holding a value and a link to its parent.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
	public interface IParentLinkTreeNode<out T>
	{
		T Value { get; }

		IParentLinkTreeNode<T> Parent { get; }
	}
}
