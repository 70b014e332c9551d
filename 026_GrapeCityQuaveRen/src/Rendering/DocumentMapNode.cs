using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Represents the document map node.
    /// </summary>
    public class DocumentMapNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentMapNode"/> class.
        /// </summary>
        /// <param name="label">The document map node label.</param>
        /// <param name="bookmark">The document map node bookmark.</param>
        /// <param name="levels">The array of levels in rendering tree for document map node.</param>
        /// <param name="numerics">The array of positions in rendering tree for document map node.</param>
        /// <param name="children">The collection of child document map node objects.</param>
        public DocumentMapNode(string label, string bookmark, int[] levels, int[] numerics, IEnumerable<DocumentMapNode> children) :
            this(label, bookmark, levels, numerics, () => children.Memoize())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentMapNode"/> class.
        /// </summary>
        /// <param name="label">The document map node label.</param>
        /// <param name="bookmark">The document map node bookmark.</param>
        /// <param name="levels">The array of levels in rendering tree for document map node.</param>
        /// <param name="numerics">The array of positions in rendering tree for document map node.</param>
        /// <param name="childrenFn">The collection of child document map node objects.</param>
        public DocumentMapNode(string label, string bookmark, int[] levels, int[] numerics, Func<IEnumerable<DocumentMapNode>> childrenFn)
        {
            Label = label;
            Bookmark = bookmark;
            // Null level and position arrays become empty arrays, so readers never need to
            // null-check Levels or Numerics.
            Levels = levels ?? new int[] { };
            Numerics = numerics ?? new int[] { };
            // Children are built on first access to Children. With PublicationOnly, racing threads
            // may each call childrenFn, but every caller then sees the one value that was
            // published first. This means childrenFn must be safe to call more than once.
            _children = new System.Lazy<IItemCollection<DocumentMapNode>>(() =>
            {
                var children = childrenFn();
                // A factory result that already implements IItemCollection is used as is. A null
                // result becomes an empty collection. Anything else is wrapped lazily.
                return (children as IItemCollection<DocumentMapNode>) ?? (children ?? Enumerable.Empty<DocumentMapNode>()).ToLazyItemCollection();
            }, LazyThreadSafetyMode.PublicationOnly);
        }

        /// <summary>
        /// Label for the document map node.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Bookmark for the document map node.
        /// </summary>
        public string Bookmark { get; private set; }

        /// <summary>
        /// Levels of document map node.
        /// </summary>
        public int[] Levels { get; private set; }

        /// <summary>
        /// Positions for the document map node.
        /// </summary>
        public int[] Numerics { get; private set; }

        /// <summary>
        /// Child document map Nodes.
        /// </summary>
        public IItemCollection<DocumentMapNode> Children => _children.Value;

        /// <summary>
        /// Once the value has been created successfully, later reads reuse it instead of calling
        /// childrenFn again.
        /// </summary>
        readonly System.Lazy<IItemCollection<DocumentMapNode>> _children;

        /// <summary>
        /// An empty single instance of document map node.
        /// </summary>
        public static readonly DocumentMapNode Empty = new DocumentMapNode("", "", null, null, Enumerable.Empty<DocumentMapNode>());
    }
}
