/*
 * Document search: Find yields results from a starting result, GetItemText reads a result's text,
 * and two settable slots hold highlight and notify results.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System.Collections.Generic;

    public interface ISearchableDocument
    {
        IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom);
        string GetItemText(SearchResult result);
        SearchResult HighlightSearchResult { get; set; }
        SearchResult NotifySearchResult { get; set; }
    }
}
