/*
 * Immutable node that links only upward, so following Parent from any node traces one path back to
 * its root.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
    public class ParentLinkTreeNode<T> : IParentLinkTreeNode<T>
    {
        private readonly T value;
        /// <summary>
        /// Null marks a root; ProcessingAdviser.Validate starts its walk from such nodes.
        /// </summary>
        private readonly IParentLinkTreeNode<T> parent;

        public ParentLinkTreeNode(T value, IParentLinkTreeNode<T> parent)
        {
            this.value = value;
            this.parent = parent;
        }

        public T Value
        {
            get { return value; }
        }

        public IParentLinkTreeNode<T> Parent
        {
            get { return parent; }
        }
    }
}
