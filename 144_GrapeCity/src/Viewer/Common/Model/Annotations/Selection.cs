/*
 * Holds an immutable pairing of a page index with the annotation items selected on that page.
 * Empty stands for page 0 with no items.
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

		public int PageIndex => _pageIndex;

		/// <summary>
		/// Enumerates the sequence at most up to its first element.
		/// </summary>
		public bool IsEmpty => !_items.Any();

		public IEnumerable<AnnotationItem> Items => _items;
	}
}
