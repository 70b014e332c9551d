/*
 * Holds page label ranges keyed by starting page index and loads them from a PDF dictionary
 * through the base loaders and PageLabelingRange.Create. Its sorted entry list sets each range's
 * Parent to this collection when the range is added or put in place of another, and sets it to
 * null when the range is removed, replaced or cleared, so Parent follows membership.
 * GetRangeForPage finds the range covering a page by scanning keys in order.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
	internal class PageLabelingRangeCollection : IDivOperator<PageLabelingRange>
	{
        public PageLabelingRangeCollection() { }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static PageLabelingRangeCollection Load(
			EldeRaDocument doc,
			IPdfDict dict)
		{
			return LoadNode<PageLabelingRangeCollection, int, PageLabelingRange, IPdfDict>(
				doc,
				dict,
				PageLabelingRange.Create);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static PageLabelingRangeCollection LoadByName(
			EldeRaDocument doc,
			IPdfDict dict,
			PdfName name)
        {
            return GetOrLoadNode<PageLabelingRangeCollection, int, PageLabelingRange, IPdfDict>(
                doc,
                dict,
				name,
                PageLabelingRange.Create);
        }

        private protected override IndexOperator<int, PageLabelingRange> CreateForMerge(MergeDocumentsData data)
        {
            return new PageLabelingRangeCollection();
        }

        protected override ObservableSortedList<int, PageLabelingRange> CreateEntries()
		{
			return new PageLabelingRangeList(this);
		}

		/// <summary>
		/// Returns the range with the largest start key not above pageIndex, relying on ascending
		/// key order. For example, with keys 0, 5 and 10, page 7 gives the range at 5 and page 10
		/// gives the range at 10; an empty list or a page before the first key gives null.
		/// </summary>
		public PageLabelingRange GetRangeForPage(int pageIndex)
		{
			PageLabelingRange result = null;
			foreach (var item in Entries)
			{
				if(item.Key == pageIndex)
					return item.Value;
				if (item.Key > pageIndex)
					break;
				result = item.Value;
			}
			return result;
		}


		class PageLabelingRangeList : ObservableSortedList<int, PageLabelingRange>
		{
			public readonly PageLabelingRangeCollection Owner;

			public PageLabelingRangeList(PageLabelingRangeCollection owner)
			{
				this.Owner = owner;
			}

			protected override void AddItem(int key, PageLabelingRange value)
			{
				base.AddItem(key, value);
				value.Parent = Owner;
			}

			protected override bool RemoveItem(int key)
			{
				// The value is read before the base removal, because it can't be found afterwards,
				// and it is detached only if the removal succeeded.
				bool containsKey = TryGetValue(key, out var value);
				bool result = base.RemoveItem(key);
				if (result && containsKey)
					value.Parent = null;
				return result;
			}

			protected override void SetItem(int key, PageLabelingRange value)
			{
				// The old value is captured before it is overwritten so it can be detached after
				// the new one is stored.
				bool containsKey = TryGetValue(key, out var oldValue);
				base.SetItem(key, value);
				if (containsKey)
					oldValue.Parent = null;
				value.Parent = Owner;
			}

			protected override void ClearItems()
			{
				foreach (var item in Values)
					item.Parent = null;
				base.ClearItems();
			}
		}
	}
}
