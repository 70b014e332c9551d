using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Represent selection on a single page.
    /// </summary>
    public struct DocumentSelection : IEquatable<DocumentSelection>
    {
        /// <summary>
        /// Selection on a single page.
        /// </summary>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="items">Selected page items.</param>
        public DocumentSelection(int pageIndex, IEnumerable<DocumentModel.IPageItem> items)
            : this()
        {
            // Negative page indexes are rejected, so every selection built here points at a real
            // page slot.
            if (pageIndex < 0)
                throw new ArgumentOutOfRangeException("pageIndex");

            PageIndex = pageIndex;
            // The items are copied into a read-only list, so later changes to the source sequence
            // do not alter the selection.
            Items = items.ToList().AsReadOnly();
        }

        /// <summary>
        /// Appends items to selection.
        /// </summary>
        /// <param name="items">Page items.</param>
        public DocumentSelection Append(IEnumerable<DocumentModel.IPageItem> items)
        {
            // An empty selection has no page to append to, so adding items fails, while appending
            // nothing returns an empty result.
            if (IsEmpty && items.Any())
                throw new InvalidOperationException("Cannot append to empty selection");

            // Union keeps the existing order and drops any new item whose ItemIndex is already
            // selected; for example indexes 1,2 plus 2,3 give 1,2,3.
            return new DocumentSelection(
                PageIndex, Items.Union(items, EqualityComparer.Instance));
        }

        private class EqualityComparer : IEqualityComparer<DocumentModel.IPageItem>
        {
            public bool Equals(DocumentModel.IPageItem x, DocumentModel.IPageItem y)
            {
                // Items are the same when their ItemIndex matches, whatever object carries it.
                return x.ItemIndex == y.ItemIndex;
            }

            public int GetHashCode(DocumentModel.IPageItem obj)
            {
                return obj.ItemIndex;
            }

            public static readonly IEqualityComparer<DocumentModel.IPageItem> Instance = new EqualityComparer();
        }

        /// <summary>
        /// Gets value indicating whether the selection is empty.
        /// </summary>
        public bool IsEmpty => Items.Count == 0;

        /// <summary>
        /// Gets zero-based page index of selection.
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        /// Gets read-only list of selected items.
        /// </summary>
        public IList<DocumentModel.IPageItem> Items { get; private set; }

        /// <summary>
        /// Empty selection.
        /// </summary>
        public static DocumentSelection Empty = new DocumentSelection(0, new DocumentModel.IPageItem[0]);

        public bool Equals(DocumentSelection other)
        {
            // All empty selections are equal, whatever page index they carry.
            if (IsEmpty)
            {
                return other.IsEmpty;
            }

            // Non-empty selections must match on page and on item indexes in the same order; the
            // same items in another order compare unequal.
            return PageIndex == other.PageIndex && Items.Count == other.Items.Count &&
                   Items.SequenceEqual(other.Items, EqualityComparer.Instance);
        }
    }
}
