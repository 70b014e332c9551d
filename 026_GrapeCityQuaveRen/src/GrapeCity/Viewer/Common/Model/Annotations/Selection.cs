/*
 * Immutable record of which annotation items are selected and on which page; Empty holds page 0
 * with no items.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model.Annotations
{
    public sealed class Selection
    {
        public static Selection Empty = new Selection(0, new AnnotationItem[0]);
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
            // The selection counts as empty when it has no items, whatever its page index; Any
            // stops at the first item.
            get { return !_items.Any(); }
        }

        public IEnumerable<AnnotationItem> Items
        {
            get { return _items; }
        }
    }
}
