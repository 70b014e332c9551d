using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Provides navigation links to a report or data region bookmark.
    /// </summary>
    public class DocumentMapNode
    {
        /// <summary>
        /// Children are built on first access of Children, not in the constructor, so a large
        /// document map is only expanded as far as it is browsed.
        /// </summary>
        private readonly Lazy<IItemCollection<DocumentMapNode>> _children;

        public DocumentMapNode(
            string label,
            string bookmark,
            int[] levels,
            int[] numerics,
            IEnumerable<DocumentMapNode> children)
            : this(label, bookmark, levels, numerics, () => children.Memoize())
        {
        }

        public DocumentMapNode(
            string label,
            string bookmark,
            int[] levels,
            int[] numerics,
            Func<IEnumerable<DocumentMapNode>> childrenFn)
        {
            Label = label;
            Bookmark = bookmark;
            // Null arrays become empty ones, so callers can read Levels and Numerics without null
            // checks.
            Levels = levels ?? new int[0];
            Numerics = numerics ?? new int[0];
            _children = new Lazy<IItemCollection<DocumentMapNode>>(() =>
            {
                var children = childrenFn();
                // A factory result that is already an item collection is used as is; a null result
                // yields an empty collection rather than failing on access.
                return children as IItemCollection<DocumentMapNode> ?? (children ?? Enumerable.Empty<DocumentMapNode>()).ToLazyItemCollection();
            },
                LazyThreadSafetyMode.PublicationOnly);
        }

        /// <summary>
        /// The label that describes the document map entry.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// The name of the bookmark associated with the document map node.
        /// </summary>
        public string Bookmark { get; private set; }

        /// <summary>
        /// The levels of a hierarchical tablix from which the node is rendered.
        /// </summary>
        public int[] Levels { get; private set; }

        /// <summary>
        /// Indexes of the node's associated values in a hierarchical tablix which starts from the most outer one to the innermost one.
        /// </summary>
        public int[] Numerics { get; private set; }

        /// <summary>
        /// Gets child nodes.
        /// </summary>
        public IItemCollection<DocumentMapNode> Children
        {
            get { return this._children.Value; }
        }

        /// <summary>
        /// Shared instance, so it must never be given children or altered.
        /// </summary>
        public static readonly DocumentMapNode Empty = new DocumentMapNode("", "", null, null, Enumerable.Empty<DocumentMapNode>());
    }
}
