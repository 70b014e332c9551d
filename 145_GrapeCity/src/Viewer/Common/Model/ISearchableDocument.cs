/*
 * A document that finds results from a starting result, returns a result's item text, and holds
 * the highlighted and notified results.
 */
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common.Model
{
    public interface ISearchableDocument
    {
        IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom);

        string GetItemText(SearchResult result);

        SearchResult HighlightSearchResult { get; set; }

        SearchResult NotifySearchResult { get; set; }
    }

}
