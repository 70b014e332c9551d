using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document
{
	/// <summary>
	/// Helper methods to parse page range
	/// </summary>
	public static class PageRangeParser
	{
		/// <summary>
		/// Generate new IPagesCollection from page range
		/// </summary>
		/// <param name="pages">Colleciton to setup the mapping</param>
		/// <param name="range">Pages range</param>
		/// <param name="pagesMap">pages map</param>
		/// <returns>Pages collection</returns>
		public static IEnumerable<Page> FilterByRange(this IPagesCollection<Page> pages, string range, IDictionary<int, int> pagesMap = null)
		{
			// An unparsable range returns every page and maps each 1-based number to its 0-based
			// index, e.g. page 3 maps to 2.
			if (!RangeFilteredDocument.ParseCommaDelimitedPageList(range, out int[] elementsRange))
			{
				if (pagesMap != null)
				{
					int count = pages.Count;
					for (int i = 0; i < count; i++)
						pagesMap[i + 1] = i;
				}
				return pages.Cast<Page>();
			}

			var filteredPages = new List<Page>();
			int pagesCount = pages.Count;
			foreach (int pageNumber in elementsRange)
			{
				// Numbers outside 1..pagesCount are skipped silently. Output follows the order of
				// the range, and repeated numbers add the page again.
				if (pageNumber <= 0 || pageNumber > pagesCount) continue;
				int n = 0;
				// The collection is scanned from the start for each requested number.
				foreach (Page page in pages)
				{
					if (pageNumber - 1 == n)
					{
						// For a repeated number, only the first occurrence writes the map entry.
						if (pagesMap != null && !pagesMap.ContainsKey(pageNumber))
							pagesMap[pageNumber] = n;
						filteredPages.Add(page);
						break;
					}
					n++;
				}
			}
			return filteredPages;
		}
	}
}
