using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Web.Models
{
    /// <summary>
    /// Represents the result of a search operation.
    /// </summary>
    public class SearchResultResult : RetValueBase
    {
        /// <summary>
        /// Represents the collection of found search results.
        /// </summary>
        public List<SearchResult> SearchResults;
    }
}
