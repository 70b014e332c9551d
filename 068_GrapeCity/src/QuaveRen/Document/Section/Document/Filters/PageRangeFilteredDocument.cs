using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	/// <summary>Implements a filtered document that has a limited page range.</summary>
	internal class PageRangeFilteredDocument : IFilteredDocument
	{
		private readonly int _pagesCount;
		private readonly IEnumerable<IFilteredPage> _pages;

		/// <summary>Gets a readonly collection of the filtered pages.</summary>
		public IEnumerable<IFilteredPage> Pages => _pages;

		/// <summary>Gets the number of pages in the filtered document.</summary>
		public int PagesCount => _pagesCount;


		/// <summary>Initializes a new instance of the <see cref="PageRangeFilteredDocument"/> class.</summary>
		/// <param name="document">The filtered document to limit.</param>
		/// <param name="range">The range.</param>
		/// <param name="pagesMap">The map of the <paramref name="document"/>'s filtered pages to
		/// the found by the <paramref name="range"/> representing this document pages.</param>
		public PageRangeFilteredDocument(IFilteredDocument document, string range, IDictionary<int, int> pagesMap)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			_pages = GetFilteredPages(range, document, pagesMap, out _pagesCount);
		}

		/// <summary>
		/// Returns the requested pages in the order they appear in the range, not in document
		/// order. If the range cannot be parsed, it returns the whole source document unchanged.
		/// </summary>
		private static IEnumerable<IFilteredPage> GetFilteredPages(
			string range, IFilteredDocument sourceDocument, IDictionary<int, int> pagesMap, out int pagesCount)
		{
			int[] pageNumbers;
			if (ParseCommaDelimitedPageList(range, out pageNumbers))
			{
				var result = new List<IFilteredPage>(pageNumbers.Length);
				foreach (var pageNumber in pageNumbers)
				{
					// Numbers outside 1..PagesCount are skipped. For example, "0,2,99" on a 5-page
					// document yields only page 2.
					if (pageNumber <= 0 || pageNumber > sourceDocument.PagesCount) continue;
					var page = 0;
					// Pages is only an IEnumerable, so each requested page is found by walking
					// from the start.
					foreach (var sourcePage in sourceDocument.Pages)
					{
						if (pageNumber - 1 == page)
						{
							result.Add(sourcePage);
							// The map may be null. A page listed twice is added to the result
							// again, but the map keeps the index of its first occurrence.
							if (pagesMap == null || pagesMap.ContainsKey(pageNumber))
								break;
							// Maps the 1-based requested page number to its index in the result.
							// For "5,2" this gives 5->0 and 2->1.
							pagesMap[pageNumber] = result.Count - 1;
							break;
						}
						page++;
					}
				}
				pagesCount = result.Count;
				return result.AsReadOnly();
			}
			// For an empty or invalid range, the map becomes the identity, with page n mapped to
			// index n-1.
			pagesCount = sourceDocument.PagesCount;
			if (pagesMap != null)
				for (var i = 0; i < pagesCount; i++)
					pagesMap[i + 1] = i;
			return sourceDocument.Pages;
		}

		/// <summary>
		/// Expands a list such as "1,3,5-7" into 1,3,5,6,7. Returns false with null output for
		/// null, empty or malformed input, including numbers too large for Int32.
		/// </summary>
		internal static bool ParseCommaDelimitedPageList(string rangeStr, out int[] pageNumbers)
		{
			if (String.IsNullOrEmpty(rangeStr))
			{
				pageNumbers = null;
				return false;
			}

			var numItems = rangeStr;


			// Rejects any character other than a digit, space, comma or hyphen before parsing
			// begins.
			if (-1 != FindCharPosNotInSet(numItems, " 0123456789,-"))
			{
				//Not a valid page range string
				pageNumbers = null;
				return false;
			}

			var pageNumberList = new ArrayList();

			string pageNumberString = null;

			while (true)
			{
				var firstCommaCharacter = numItems.IndexOf(',');

				if (pageNumberString != null)
					pageNumberString = null;

				if (firstCommaCharacter != -1)
				{
					//Found comma
					if (firstCommaCharacter == 0)
					{
						// Empty items caused by leading or doubled commas are skipped, so ",,2"
						// parses as 2.
						numItems = numItems.Substring(firstCommaCharacter + 1);
						continue;
					}

					//Got substring up to the position of the comma
					pageNumberString = numItems.Substring(0, firstCommaCharacter);
					numItems = numItems.Substring(firstCommaCharacter + 1);
					// A trailing comma ends the loop after this item instead of producing an empty
					// item.
					if (numItems.Length == 0)
					{
						//Comma is at end of the string, ignore and get out of loop
						numItems = null;
						firstCommaCharacter = -1;
					}
				}
				else
				{
					//No more commas to parse on this iteration, just take the whole string
					pageNumberString = numItems;
				}

				var firstHyphenCharacter = pageNumberString.IndexOf('-');

				// Process range
				if (firstHyphenCharacter == -1)
				{
					int pageNumber;
					//No hyphen so we just have a number rather than a range.

					try
					{
						// Surrounding spaces are accepted, but an item made only of spaces throws
						// FormatException, so the whole range is rejected.
						pageNumber = Convert.ToInt32(pageNumberString, CultureInfo.InvariantCulture);
					}
					catch (FormatException)
					{
						//not an integer
						pageNumbers = null;
						return false;
					}
					catch (OverflowException)
					{
						pageNumbers = null;
						return false;
					}
					pageNumberList.Add(pageNumber);
				}
				else if (firstHyphenCharacter != 0)
				{
					string fromPageString;
					string toPageString;

					//Ex: From part will be "10"
					fromPageString = pageNumberString.Substring(0, firstHyphenCharacter);

					//Ex: To part will be "15"
					toPageString = pageNumberString.Substring(firstHyphenCharacter + 1);


					int fromPage;
					int toPage;

					try
					{
						fromPage = Convert.ToInt32(fromPageString, CultureInfo.InvariantCulture);
						// Everything after the first hyphen is the "to" part, so "1-2-3" fails
						// here and the range is rejected.
						toPage = Convert.ToInt32(toPageString, CultureInfo.InvariantCulture);
					}
					catch (FormatException)
					{
						//not an integer
						pageNumbers = null;
						return false;
					}
					catch (OverflowException)
					{
						pageNumbers = null;
						return false;
					}


					// Add the range of integers
					var from = Math.Min(fromPage, toPage);
					var to = Math.Max(fromPage, toPage);

					// Every number in the span is added, so a huge span such as "1-1000000"
					// produces an array of that size.
					for (var pageNumber = from; pageNumber <= to; pageNumber++)
					{
						pageNumberList.Add(pageNumber);
					}
				}
				else
				{
					//No start page
					pageNumbers = null;
					return false;
				}

				if (firstCommaCharacter == -1)
				{
					//No more commas, break out of loop
					break;
				}
			}

			pageNumbers = pageNumberList.ToArray(typeof(int)) as int[];
			return true;
		}

		private static int FindCharPosNotInSet(string searchStr, string setOfCharacters)
		{
			for (var pos = 0; pos < searchStr.Length; pos++)
			{
				if (setOfCharacters.IndexOf(searchStr[pos]) == -1)
					return pos;
			}
			return -1;
		}
	}
}
