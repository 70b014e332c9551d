/*
 * Holds one table-of-contents entry with a label, a bookmark, level and numbering arrays, and
 * children built on demand. The children function runs only when Children is first read, and its
 * result is kept after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
    internal partial class DocumentMapNode
    {
        private readonly Lazy<IItemCollection<DocumentMapNode>> _children;

        public DocumentMapNode(string label, string bookmark, int[] levels, int[] numerics, Func<IEnumerable<DocumentMapNode>> childrenFn)
        {
            Label = label;
            Bookmark = bookmark;
            // Null arrays become empty, so callers can read Length without null checks.
            Levels = levels ?? new int[0];
            Numerics = numerics ?? new int[0];
            _children = Lazy.Expr(() =>
            {
                var children = childrenFn();
                // A result that is already an item collection is reused, a null result counts as
                // no children, and any other sequence is wrapped.
                return children as IItemCollection<DocumentMapNode> ?? (children ?? Enumerable.Empty<DocumentMapNode>()).ToLazyItemCollection();
            });
        }

        public static readonly DocumentMapNode Empty = new DocumentMapNode("", "", null, Enumerable.Empty<DocumentMapNode>());
        public string Label { get; private set; }
        public string Bookmark { get; private set; }
        public int[] Levels { get; private set; }
        public int[] Numerics { get; private set; }
        public IItemCollection<DocumentMapNode> Children => _children.Value;
    }
}
