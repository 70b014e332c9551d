using System;
using GrapeCity.Viewer.Properties;

namespace GrapeCity.Viewer.Common.Model
{
  /// <summary>
  /// Result of search operation.
  /// </summary>
  public class SearchResult : IComparable<SearchResult>
  {
    /// <summary>
    /// Page number.
    /// </summary>
    public readonly int PageIndex;

    /// <summary>
    ///  Text that display on SearchResult
    /// </summary>
    public readonly string DisplayText;

    /// <summary>
    /// Bounds of the search hit.
    /// </summary>
    public readonly Rect ItemArea;

    /// <summary>
    /// Index of rendering item.
    /// </summary>
    public readonly int ItemIndex;

    /// <summary>
    /// Range in item's text that was found.
    /// </summary>
    public readonly Range Range;

    /// <summary>
    /// True indicates that this result matches criteria.
    /// </summary>
    public bool IsValid
    {
      // Only the sentinels PastEnd and BeforeBegin have ItemIndex -1; Create rejects negative
      // values.
      get { return ItemIndex >= 0; }
    }

    /// <summary>
    /// Prints string representation.
    /// </summary>
    /// <returns>String.</returns>
    public override string ToString()
    {
      return string.Format("page #{0}, item #{1} ({2})", PageIndex, ItemIndex, Range);
    }

    /// <summary>
    /// Creates a search result object.
    /// </summary>
    /// <param name="pageIndex">Page index.</param>
    /// <param name="itemIndex">Rendering item index.</param>
    /// <param name="range">Text range.</param>
    /// <param name="displayText">Text display on result</param>
    /// <param name="itemArea">Item area.</param>
    private SearchResult(int pageIndex, int itemIndex, Range range, string displayText, Rect itemArea)
    {
      PageIndex = pageIndex;
      ItemIndex = itemIndex;
      DisplayText = displayText;
      Range = range;
      ItemArea = itemArea;
    }

    /// <summary>
    /// Special search result that is used to indicate EOF.
    /// </summary>
		public static readonly SearchResult PastEnd = new SearchResult(int.MaxValue, -1, Model.Range.Empty, BaseResources.SearchResult_PastEnd, new Rect());

    /// <summary>
    /// Special search result that is used to indicate BOF.
    /// </summary>
		public static readonly SearchResult BeforeBegin = new SearchResult(-1, -1, Model.Range.Empty, BaseResources.SearchResult_BeforeBegin, new Rect());

    /// <summary>
    /// Creates a search result object.
    /// </summary>
    /// <param name="pageNumber">Page number.</param>
    /// <param name="itemIndex">Rendering item index.</param>
    /// <param name="range">Text range.</param>
    /// <param name="itemArea">Item area.</param>
    /// <param name="displayText">The text display on result</param>
    /// <returns>Object.</returns>
    public static SearchResult Create(int pageNumber, int itemIndex, Range range, string displayText, Rect itemArea)
    {
      if (pageNumber < 0) throw new ArgumentOutOfRangeException("pageNumber");
      if (itemIndex < 0) throw new ArgumentOutOfRangeException("itemIndex");
      return new SearchResult(pageNumber, itemIndex, range, displayText, itemArea);
    }

    /// <summary>
    /// Creates a search result object.
    /// </summary>
    /// <param name="pageNumber">Page number.</param>
    /// <param name="itemIndex">Rendering item index.</param>
    /// <param name="range">Text range.</param>
    /// <returns>Search result object.</returns>
    public static SearchResult Create(int pageNumber, int itemIndex, Range range)
    {
      if (pageNumber < 0) throw new ArgumentOutOfRangeException("pageNumber");
      if (itemIndex < 0) throw new ArgumentOutOfRangeException("itemIndex");
      return new SearchResult(pageNumber, itemIndex, range, "", new Rect());
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="o">The <paramref name="o"/>The object to compare with the current object.</param> 
    /// <returns>Returns true if the specified object  is equal to the current object; otherwise, it returns false.</returns>
    public override bool Equals(object o)
    {
      var sr = o as SearchResult;
      // DisplayText and ItemArea are ignored, so equality depends only on page, item and range.
      if (sr != null && PageIndex == sr.PageIndex && ItemIndex == sr.ItemIndex)
        return Range.Equals(sr.Range);
      return false;
    }

    /// <summary>
    /// Returns hash code for this search result.
    /// </summary>
    /// <returns>Hash code.</returns>
    public override int GetHashCode()
    {
      // The shifted parts overlap, which is allowed for a hash; equal results still get equal
      // hashes.
      return (PageIndex << 16) ^ (ItemIndex << 8) ^ (Range.Start << 4) ^ (Range.Length);
    }

    /// <summary>
    /// Determines whether two search result object are equal.
    /// </summary>
    /// <param name="result1">The <paramref name="result1"/>Search Result.</param>
    /// <param name="result2">The <paramref name="result2"/>The search Result</param>
    /// <returns>Returns true if result1 is equal to result2; otherwise, it returns false</returns>
    public static bool operator ==(SearchResult result1, SearchResult result2)
    {
      // The casts to object avoid calling this operator again while checking for null.
      return (object)result1 != null ? result1.Equals(result2) : (object)result2 == null;
    }

    /// <summary>
    /// Determines whether two search result object are qual.
    /// </summary>
    /// <param name="result1">The <paramref name="result1"/>Search Result.</param>
    /// <param name="result2">The <paramref name="result2"/>The search Result</param>
    /// <returns>Returns false if result1 is equal to result2; otherwise, it returns true</returns>
    public static bool operator !=(SearchResult result1, SearchResult result2)
    {
      return (object)result1 != null ? !result1.Equals(result2) : (object)result2 != null;
    }

    /// <summary>
    /// Compare with another search result.
    /// </summary>
    /// <param name="another">Another instance.</param>
    /// <returns>Negative if this precedes <paramref name="another"/>, zero if
    /// <paramref name="another"/> is this object, positive if this follows
    /// <paramref name="another"/>.</returns>
    public int CompareTo(SearchResult another)
    {
      // Null sorts before any result.
      if ((object)another == null) return 1;
      var result = PageIndex.CompareTo(another.PageIndex);
      if (result == 0)
        result = ItemIndex.CompareTo(another.ItemIndex);
      // Results that differ only in range length compare as 0 while Equals may be false.
      if (result == 0)
        result = Range.Start.CompareTo(another.Range.Start);
      return result;
    }
  }
}
