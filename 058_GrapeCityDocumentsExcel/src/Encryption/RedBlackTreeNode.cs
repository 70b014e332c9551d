/*
 * Adds the reference side of a directory node to the inherited index links: a Parent and an
 * ordered Children list, typed as the concrete node class through the TNode self-reference.
 * RedBlackTree reads and fills both.
 */
namespace GrapeCity.Documents.Excel.Encryption
{
    using System.Collections.Generic;

    internal class RedBlackTreeNode<TNode> : RedBlackNodeData where TNode : RedBlackTreeNode<TNode>
    {
        private TNode parent;

        private readonly List<TNode> children = new List<TNode>();

        public TNode Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                this.parent = value;
            }
        }

        public List<TNode> Children
        {
            get
            {
                return this.children;
            }
        }
    }
}
