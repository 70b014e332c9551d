/*
 * Represents one search hit as an immutable value: its page, the item index within that page and a
 * text range, plus display text and item bounds for showing it. Create rejects negative page or
 * item indices, so only the PastEnd and BeforeBegin sentinels report IsValid as false. Equality,
 * hashing and ordering compare values, so results can be matched and sorted by page, item and
 * range start.
 */
using System;
using System.Windows;
using GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase;

namespace GrapeCity.Viewer.Common.Model
{
	public class SearchResult : IComparable<SearchResult>
	{
		#region Constants

		/// <summary>
		/// Both sentinels have item index -1. Their page indices of int.MaxValue and -1 make
		/// PastEnd sort after, and BeforeBegin before, any result made by Create.
		/// </summary>
		public static readonly SearchResult PastEnd = new SearchResult(int.MaxValue, -1, Range.Empty, BaseResources.SearchResult_PastEnd, new Rect());
		public static readonly SearchResult BeforeBegin = new SearchResult(-1, -1, Range.Empty, BaseResources.SearchResult_BeforeBegin, new Rect());

		#endregion

		#region Properties

		public readonly int PageIndex;
		public readonly string DisplayText;
		public readonly Rect ItemArea;
		public readonly int ItemIndex;
		public readonly Range Range;
		public bool IsValid {
			get { return ItemIndex >= 0; }
		} 

		#endregion

		#region Public methods
        public override string ToString()
		{
			return String.Format("page #{0}, item #{1} ({2})", this.PageIndex, (object)this.ItemIndex, (object)this.Range);
        }

		#endregion

		#region Private methods

		/// <summary>
		/// Private, so every instance comes from Create or from the sentinels.
		/// </summary>
		private SearchResult(int pageIndex, int itemIndex, Range range, string displayText, Rect itemArea)
		{
			this.PageIndex = pageIndex;
			this.ItemIndex = itemIndex;
			this.Range = range;
			this.DisplayText = displayText;
			this.ItemArea = itemArea;
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// The pageNumber argument is stored as PageIndex.
		/// </summary>
		public static SearchResult Create(int pageNumber, int itemIndex, Range range, string displayText, Rect itemArea)
		{
			if (pageNumber < 0)
				throw new ArgumentOutOfRangeException("pageNumber");
			if (itemIndex < 0)
				throw new ArgumentOutOfRangeException("itemIndex");

			return new SearchResult(pageNumber, itemIndex, range, displayText, itemArea);
		}

		public static SearchResult Create(int pageNumber, int itemIndex, Range range)
		{
			if (pageNumber < 0)
				throw new ArgumentOutOfRangeException("pageNumber");
			if (itemIndex < 0)
				throw new ArgumentOutOfRangeException("itemIndex");

			// This overload leaves the display text empty and the item area as a default Rect.
			return new SearchResult(pageNumber, itemIndex, range, "", new Rect());
		}

		#endregion

		#region Comparison

		public override bool Equals(object o)
		{
			var other = o as SearchResult;
			if ((other != null) && (PageIndex == other.PageIndex) && (ItemIndex == other.ItemIndex))
				return Range.Equals(other.Range);
			return false;
		}

		public override int GetHashCode()
		{
			// Shifts bind tighter than XOR, so page 1, item 2, start 3 and length 4 give 65536 ^
			// 512 ^ 48 ^ 4 = 66100.
			return PageIndex << 16 ^ ItemIndex << 8 ^ Range.Start << 4 ^ Range.Length;
		}

		public static bool operator ==(SearchResult result1, SearchResult result2)
		{
			// Handles null on either side without calling Equals on null; two nulls compare equal.
			return ReferenceEquals(result1, null) ? ReferenceEquals(result2, null) : result1.Equals(result2);
		}

		public static bool operator !=(SearchResult result1, SearchResult result2)
		{
			return ReferenceEquals(result1, null) ? !ReferenceEquals(result2, null) : !result1.Equals(result2);
		}

		/// <summary>
		/// Orders by page, then by item, then by range start. Range length is not compared, so two
		/// results that differ only in length compare as 0.
		/// </summary>
		public int CompareTo(SearchResult another)
		{
			if (ReferenceEquals(another, null))
				return 1;
			int num = PageIndex.CompareTo(another.PageIndex);
			if (num == 0)
				num = ItemIndex.CompareTo(another.ItemIndex);
			if (num == 0)
				num = Range.Start.CompareTo(another.Range.Start);

			return num;
		}

		#endregion
	}
}
