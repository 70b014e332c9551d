namespace GrapeCity.Viewer.Common.Model
{
	using properties = QuaveRen.Viewer.Common.Properties;

	/// <summary>Represents a search result.</summary>
	public class SearchResult : System.IComparable<SearchResult>
	{
		/// <summary>Determines whether the object represents a valid search result.</summary>
		public bool IsValid
		{
			// Create rejects negative item indexes, so only the two markers are invalid.
			get { return ItemIndex >= 0; }
		}
		/// <summary>Gets a <see cref="System.String"/> that represents the search result.</summary>
		/// <returns>The <see cref="System.String"/> that represents the search result.</returns>
		public override string ToString()
		{
			return $"page #{PageIndex}, item #{ItemIndex} ({Range})";
		}
		/// <summary>The search result indicates that the search really ended far beyond the end (is beyond the end).</summary>
		#region SearchResult PastEnd
		public static readonly SearchResult PastEnd = new SearchResult(
			int.MaxValue, -1, Model.Range.Empty, properties.Resources.SearchResult_PastEnd, default(Rect));
		#endregion
		/// <summary>The search result indicates that the current caret position is before the first result (the search will start from the first page).</summary>
		#region SearchResult BeforeBegin
		public static readonly SearchResult BeforeBegin = new SearchResult(
			-1, -1, Model.Range.Empty, properties.Resources.SearchResult_BeforeBegin, default(Rect));
		#endregion

		/// <summary>
		/// Only the markers and Create call this constructor, and Create checks that both indexes
		/// are not negative.
		/// </summary>
		private SearchResult(int pageIndex, int itemIndex, Model.Range range, 
			string displayText, Rect itemArea)
		{
			PageIndex = pageIndex;
			ItemIndex = itemIndex;
			Range = range;
			DisplayText = displayText;
			ItemArea = itemArea;
		}

		/// <summary>Creates a new <see cref="SearchResult"/> object.</summary>
		/// <param name="pageNumber">The page number.</param>
		/// <param name="itemIndex">The index of the item that contains the search result.</param>
		/// <param name="range">The <see cref="Model.Range"/>.</param>
		/// <param name="displayText">The search text to display.</param>
		/// <param name="itemArea">The part of the item area that height equals to the search string length.</param>
		/// <returns>A new <see cref="SearchResult"/> object.</returns>
		public static SearchResult Create(int pageNumber, int itemIndex, Model.Range range,
			string displayText, Rect itemArea)
		{
			if (pageNumber < 0)
			{
				throw new System.ArgumentOutOfRangeException(nameof(pageNumber));
			}
			if (itemIndex < 0)
			{
				throw new System.ArgumentOutOfRangeException(nameof(itemIndex));
			}
			return new SearchResult(pageNumber, itemIndex, range, displayText, itemArea);
		}
		#region SearchResult Create overload
		/// <summary>Creates a new <see cref="SearchResult"/> object.</summary>
		/// <param name="pageNumber">The page number.</param>
		/// <param name="itemIndex">The index of the item that contains the search result.</param>
		/// <param name="range">The <see cref="Model.Range"/> value that represents the search result.</param>
		/// <returns>A new <see cref="SearchResult"/> object.</returns>
		public static SearchResult Create(int pageNumber, int itemIndex, Model.Range range)
		{
			if (pageNumber < 0)
			{
				throw new System.ArgumentOutOfRangeException(nameof(pageNumber));
			}
			if (itemIndex < 0)
			{
				throw new System.ArgumentOutOfRangeException(nameof(itemIndex));
			}
			// Results made by this overload carry empty display text and a default area.
			return new SearchResult(pageNumber, itemIndex, range , "", default(Rect));
		}
		#endregion

		/// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
		/// <param name="o">An object or null to compare with this object.</param>
		/// <returns>True if the current object is equal to the o parameter; otherwise, false.</returns>
		public override bool Equals(object o)
		{
			// DisplayText and ItemArea take no part in equality.
			if (o is SearchResult searchResult && PageIndex == searchResult.PageIndex && ItemIndex == searchResult.ItemIndex)
			{
				return Range.Equals(searchResult.Range);
			}
			return false;
		}

		/// <summary>Serves as the default hash function.</summary>
		/// <returns>A hash code (unique value) for the current object.</returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			// Shifts bind tighter than ^. Page 1, item 2, start 3 and length 4 give 65536 ^ 512 ^
			// 48 ^ 4 = 66100.
			return PageIndex << 16 ^ ItemIndex << 8 ^ Range.Start << 4 ^ Range.Length;
		}

		#region SearchResult equality operator
		public static bool operator ==(SearchResult result1, SearchResult result2)
		{
			// Casting to object avoids calling this operator again.
			if ((object)result1 != null)
			{
				return result1.Equals(result2);
			}
			return (object)result2 == null;
		}

		public static bool operator !=(SearchResult result1, SearchResult result2)
		{
			if ((object)result1 != null)
			{
				return !result1.Equals(result2);
			}
			return (object)result2 != null;
		}
		#endregion

		/// <summary>Compares the current object with another object of the same type.</summary>
		/// <param name="another">An object to compare with this object.</param>
		/// <returns>A value that indicates the relative order of the objects being compared. 
		/// The return value has the following meanings: 
		/// Value Meaning Less than zero This object is less than the <paramref name="another"/> parameter.
		/// Zero This object is equal to <paramref name="another"/>. 
		/// Greater than zero This object is greater than <paramref name="another"/>.</returns>
		public int CompareTo(SearchResult another)
		{
			// Results are ordered by page, then item, then range start. Any result sorts after
			// null.
			if ((object)another != null)
			{
				var result = PageIndex.CompareTo(another.PageIndex);
				if (result == 0)
				{
					result = ItemIndex.CompareTo(another.ItemIndex);
				}
				if (result == 0)
				{
					result = Range.Start.CompareTo(another.Range.Start);
				}
				return result;
			}
			return 1;
		}

		/// <summary>Gets the number of page that contains the search result.</summary>
		public readonly int PageIndex;

		/// <summary>Gets the search text to display.</summary>
		public readonly string DisplayText;

		/// <summary>Gets the position of the search result on a page.</summary>
		public readonly Rect ItemArea;

		/// <summary>Gets the index of the item that contains the search result.</summary>
		public readonly int ItemIndex;

		/// <summary>Gets the search string range.</summary>
		public readonly Model.Range Range;
	}
}
