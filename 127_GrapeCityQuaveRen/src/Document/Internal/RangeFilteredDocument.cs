using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Section.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;

namespace GrapeCity.QuaveRen.Document.Internal
{
	/// <summary>
	/// The selection and pagesMap are worked out once, in the constructor. After that, Pages and
	/// PagesCount just return the stored results.
	/// </summary>
	internal class RangeFilteredDocument : IFilteredDocument
	{
		private readonly int _pagesCount;
		private readonly IEnumerable<IFilteredPage> _pages;

		/// <summary>
		/// pagesMap is optional. When given, it receives keys that are 1-based source page numbers
		/// and values that are 0-based positions in the filtered output.
		/// </summary>
		public RangeFilteredDocument(IFilteredDocument document, string range, IDictionary<int, int> pagesMap)
		{
			if (document == null)
				throw new ArgumentNullException("document");

			_pages = GetFilteredPages(range, document, pagesMap, out _pagesCount);
		}

		private static IEnumerable<IFilteredPage> GetFilteredPages(string range, IFilteredDocument sourceDocument, IDictionary<int, int> pagesMap, out int pagesCount)
		{
			// A null, empty or unparsable range falls back to every page of the source, in source
			// order.
			if (!ParseCommaDelimitedPageList(range, out var pageNumbers))
			{
				pagesCount = sourceDocument.PagesCount;

				// Identical indices
				if (pagesMap != null)
				{
					for (var i = 0; i < pagesCount; i++)
					{
						// The key is the 1-based page number and the value is the 0-based index,
						// so page 1 maps to 0, page 2 to 1, and so on.
						pagesMap[i + 1] = i;
					}
				}

				return sourceDocument.Pages;
			}

			// Page numbers may repeat and appear in any order. For "3, 1, 3", the output holds
			// source pages 3, 1, 3.
			var list = new List<IFilteredPage>(pageNumbers.Length);

			foreach (var pageNumber in pageNumbers)
			{
				// ignore pageNumber that's outside of the range of pages in meta
				if (pageNumber <= 0 || pageNumber > sourceDocument.PagesCount) continue;

				// Let's process the page selection and reordering

				// pageNumber should be the one-based page number in the document that we want to print out.
				// Find the page like a scan-cursor. There is a possibility of multiple instances of the same page
				// being printed out.

				// Find the page like a scan cursor...
				int indexOfPageToPrint = 0;

				// The source pages are enumerated again from the start for every requested number.
				// This lets Pages stay a plain IEnumerable.
				foreach (IFilteredPage page in sourceDocument.Pages)
				{
					if (pageNumber - 1 == indexOfPageToPrint)	// found the page to print
					{
						list.Add(page);

						// Set the key of pagesMap dict to the page number (oneIndex)
						// If the key already exists, no need to overwrite it.

						// The pagesMap is to map from the one-based page number to
						// the page number in the final print out. We only need
						// to map it only once. Therefore if the key already exists, no need
						// to overwrite it.

						// Otherwise, the value for the key (i.e. page number for printout) will be the list size 
						// because it is always appended to the end of the list.
						// This is more efficient than searching it in the lists.
						if (pagesMap != null && !pagesMap.ContainsKey(pageNumber))
							pagesMap[pageNumber] = list.Count - 1;

						break;
					}

					indexOfPageToPrint++;
				}
			}


			pagesCount = list.Count;
			return list.AsReadOnly();
		}

		/// <summary>
		/// Returns false, with pageNumbers null, for null or empty input, any character other than
		/// digits, spaces, commas and dashes, a leading dash, or a part that is not a number. "2-4,
		/// 3" gives 2, 3, 4, 3.
		/// </summary>
		internal static bool ParseCommaDelimitedPageList(string rangeStr, out int[] pageNumbers)
		{
			// Objective: parse a string of comma-delimited pages to print
			// in a free-form fashion. For instance:
			// "1, 2-4, 3, 6, 11" to print page 1, 2-4, 3, 6, 11.
			// Algorithm:
			// 1. Split the string along ','.
			// 2. For each comma-delimited string if it's a single number
			//    then add the number to the parsed array.
			// 3. For each comma-delimited string if it has a '-' char in it
			//    then take it as a range. Start and end has to be numbers,
			//    otherwise, don't add it to the parsed array.
			if (string.IsNullOrEmpty(rangeStr))
			{
				pageNumbers = null;
				return false;
			}

			// Check for any non-digits and abort in this case.
			if (-1 != FindCharPosNotInSet(rangeStr, " 0123456789,-"))
			{
				pageNumbers = null;
				return false;
			}


			var nums = new ArrayList();
			string[] components = null;

			string candidate = rangeStr;

			while (true)
			{
				// Empty parts are skipped, so ",1" and "1,,2" parse like "1" and "1,2". A trailing
				// comma ends the loop.
				int semiColonPos = candidate.IndexOf(',');

				if (components != null) components = null;

				if (-1 != semiColonPos)
				{
					if (semiColonPos == 0)
					{
						candidate = candidate.Substring(semiColonPos + 1);
						continue;
					}

					components = new[] {
						candidate.Substring(0, semiColonPos),
						candidate.Substring(semiColonPos + 1)
					};

					candidate = candidate.Substring(semiColonPos + 1);

					if (candidate.Length == 0)
					{
						candidate = null;
						semiColonPos = -1;
					}
				}
				else
				{
					components = new[] { candidate };
				}

				int dashPosInFirstComponent = components[0].IndexOf('-');

				if (-1 == dashPosInFirstComponent)
				{
					// No dashes. Either number or not a number
					int val;
					try
					{
						// Surrounding spaces are accepted here, but "1 2" is not a number and
						// makes the whole parse fail.
						val = Convert.ToInt32(components[0], CultureInfo.InvariantCulture);
					}
					catch (FormatException)
					{
						pageNumbers = null;
						return false;
					}
					catch (OverflowException)
					{
						pageNumbers = null;
						return false;
					}
					nums.Add(val);
				}
				else
				{
					// Check that dashPos is not 0
					if (0 == dashPosInFirstComponent)
					{
						// Don't expect this - e.g. "- --","-1-10", "-1", "-"
						pageNumbers = null;
						return false;
					}

					string str1 = components[0].Substring(0, dashPosInFirstComponent);
					string str2 = components[0].Substring(dashPosInFirstComponent + 1);

					int start;
					int end;
					try
					{
						start = Convert.ToInt32(str1, CultureInfo.InvariantCulture);
						end = Convert.ToInt32(str2, CultureInfo.InvariantCulture);
					}
					catch (FormatException)
					{
						pageNumbers = null;
						return false;
					}
					catch (OverflowException)
					{
						pageNumbers = null;
						return false;
					}

					// Reversed ranges are accepted and still expand in ascending order, so "5-3"
					// gives 3, 4, 5.
					for (int i = Math.Min(start, end); i <= Math.Max(start, end); i++)
					{
						nums.Add(i);
					}
				}

				if (-1 == semiColonPos)
					break;
			}

			pageNumbers = (nums.ToArray(typeof(Int32)) as int[]);
			return true;
		}

		/// <summary>
		/// Returns the index of the first character not in the set, or -1 if every character is
		/// allowed.
		/// </summary>
		private static int FindCharPosNotInSet(string searchStr, string setOfCharacters)
		{
			for (int i = 0; i < searchStr.Length; i++)
			{
				int j = setOfCharacters.IndexOf(searchStr[i]);
				if (-1 == j)
				{
					return i;
				}
			}
			return -1;
		}


		public IEnumerable<IFilteredPage> Pages
		{
			get { return _pages; }
		}

		public int PagesCount
		{
			get { return _pagesCount; }
		}
	}
}
