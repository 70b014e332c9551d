/*
 * Holds one page index and the annotation items selected on that page, fixed at construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model.Annotations
{
    public sealed class Selection
    {
        private readonly int _pageIndex;
        private readonly IEnumerable<AnnotationItem> _items;

        internal Selection(int pageIndex, IEnumerable<AnnotationItem> items)
        {
            _pageIndex = pageIndex;
            _items = items;
        }

        public int PageIndex
        {
            get { return _pageIndex; }
        }

        public bool IsEmpty
        {
            // Any() enumerates the stored sequence on each call, so a lazy sequence is re-run per
            // check.
            get { return !_items.Any(); }
        }

        public IEnumerable<AnnotationItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Shared selection for page 0 with no items, so IsEmpty is true.
        /// </summary>
        public static Selection Empty = new Selection(0, new AnnotationItem[0]);
    }
}
