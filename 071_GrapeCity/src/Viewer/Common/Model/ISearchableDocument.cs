/*
 * Finds results from a starting result and reads a result's text. It also holds the results to
 * highlight and to notify.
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
