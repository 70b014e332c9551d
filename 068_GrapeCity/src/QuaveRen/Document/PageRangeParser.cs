using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;

namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Provides the functionality to filter pages of the corresponding <see cref="IPagesCollection{Page}"/> by page range.
    /// </summary>
    public static class PageRangeParser
    {
        /// <summary>
        /// Filters this pages collection by the specified page range.
        /// </summary>
        /// <param name="pages">The pages collection.</param>
        /// <param name="range">The page range to filter pages collection by.</param>
        /// <param name="pagesMap">The dictionary which the key will contain a requested page number and the value will contain a page number of the appropriate page in the provided pages collection.
        /// </param>
        /// <returns>A collection of pages which should be saved according to a provided page range.</returns>
        public static IEnumerable<Page> FilterByRange(this IPagesCollection<Page> pages, string range,
            IDictionary<int, int> pagesMap = null)
        {
            // When the range string does not parse, every page is returned and the map is filled
            // with the identity mapping, so page N maps to index N-1.
            if (!PageRangeFilteredDocument.ParseCommaDelimitedPageList(range, out var pageNumbers))
            {
                if (pagesMap != null)
                {
                    for (var i = 0; i < pages.Count; i++)
                    {
                        pagesMap[i + 1] = i;
                    }
                }
                return pages.Cast<Page>();
            }

            // Output order follows the parsed range, not document order; a page number listed
            // twice yields the page twice, but the map keeps the index from its first match.
            var resultPages = new List<Page>();
            var actualPageCount = pages.Count;
            foreach (var pageNumber in pageNumbers)
            {
                // Numbers outside 1..Count are dropped silently, so a range like "0,5" on a
                // three-page document returns no pages rather than failing.
                if (pageNumber <= 0 || pageNumber > actualPageCount)
                {
                    continue;
                }
                // The collection is walked by enumeration for each requested number, so the cost
                // grows with the range length times the page count.
                var j = 0;
                foreach (Page page in pages)
                {
                    if (pageNumber - 1 == j)
                    {
                        if (pagesMap != null && !pagesMap.ContainsKey(pageNumber))
                        {
                            // The map's value is the zero-based position in the source collection,
                            // for example requested page 3 maps to 2.
                            pagesMap[pageNumber] = j;
                        }
                        resultPages.Add(page);
                        break;
                    }
                    j++;
                }
            }
            return resultPages;
        }
    }
}
