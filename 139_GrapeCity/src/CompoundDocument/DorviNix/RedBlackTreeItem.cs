namespace GrapeCity.CompoundDocument.DorviNix
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents tree item with two generic progenitors. Left and Right
    /// </summary>
    /// <typeparam name="T">Type of current and progenitor items.</typeparam>
    internal class RedBlackTreeItem<T> : RedBlackTreeItem
        where T : RedBlackTreeItem<T>
    {
        private readonly List<T> _children = new List<T>();

        /// <summary>
        /// Gets or sets the parent item.
        /// </summary>
        public T Parent { get; set; }

        /// <summary>
        /// Gets children nodes.
        /// </summary>
        public List<T> Children
        {
            get
            {
                return this._children;
            }
        }
    }

    /// <summary>
    /// Represents tree item with two progenitors. Left and Right
    /// </summary>
    internal class RedBlackTreeItem
    {
        /// <summary>
        /// Gets or sets the color of tree node.
        /// </summary>
        public RedBlackColor TreeNodeColor { get; set; }

        /// <summary>
        /// Gets or sets ID of left sibling.
        /// </summary>
        public int LeftSibling { get; set; }

        /// <summary>
        /// Gets or sets ID of right sibling.
        /// </summary>
        public int RightSibling { get; set; }

        /// <summary>
        /// Gets or sets ID of this item.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets whether this node has been added in RB-Tree.
        /// </summary>
        public bool AddedToTree { get; set; }
    }
}
