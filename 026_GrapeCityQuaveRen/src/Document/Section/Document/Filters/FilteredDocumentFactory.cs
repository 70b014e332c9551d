/*
 * Builds page views of a section document. ConvertToFilteredDocument wraps every page of a
 * SectionDocument and loads each page only when one of its properties is first read.
 * FilterByPageRange wraps any such document and keeps only the pages named in a comma-separated
 * list of numbers and ranges. It can also record where each requested source page number lands in
 * the result. A null, empty or unparsable range lets every source page through unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
    /// <summary>
    /// A factory that produces a <see cref="IFilteredDocument"/> instance having passed to the obtained document filter.
    /// </summary>
    public static class FilteredDocumentFactory
    {
        /// <summary>
        /// Creates a document that consists of pages filtered by the specified page <paramref name="range"/> leaving the <paramref name="document"/> unchanged.
        /// </summary>
        public static IFilteredDocument FilterByPageRange(this IFilteredDocument document, string range)
        {
            // Passing a null map means no page map is built.
            return FilterByPageRange(document, range, (IDictionary<int, int>)null);
        }

        /// <summary>
        /// Creates a document that consists of pages filtered by the specified page <paramref name="range"/> leaving the <paramref name="document"/> unchanged.
        /// Builds a page map that maps page indexes in the <paramref name="document"/> to the actual page positions in the resulting filtered document's <see cref="IFilteredDocument.Pages"/> collection.
        /// </summary>
        public static IFilteredDocument FilterByPageRange(this IFilteredDocument document, string range, IDictionary<int, int> pagesMap)
        {
            // The range is parsed and the pages are picked in the constructor, so pagesMap is
            // already filled when this returns.
            return new PageRangeFilteredDocument(document, range, pagesMap);
        }

        /// <summary>
        /// Crates a document whose pages have the same canvas item collections as their counterparts in the specified <paramref name="document"/>.
        /// </summary>
        public static IFilteredDocument ConvertToFilteredDocument(this SectionDocument document)
        {
            return new IdentityFilteredDocument(document);
        }
    }

    internal class IdentityFilteredDocument : IFilteredDocument
    {
        private readonly SectionDocument _document;

        internal IdentityFilteredDocument(SectionDocument document)
        {
            if (document == null)
                throw new System.ArgumentNullException("document");
            _document = document;
        }

        public IEnumerable<IFilteredPage> Pages
        {
            get
            {
                // Each enumeration creates fresh wrappers from the page identifiers, so iterating
                // twice gives distinct objects for the same page.
                for (int i = 0, count = _document.Pages.Count; i < count; i++)
                {
                    yield return new IdentityFilteredPage(_document.Pages, _document.Pages.GetIdentifierByIndexInternal(i));
                }
            }
        }

        public int PagesCount
        {
            get { return _document.Pages.Count; }
        }
    }

    internal class IdentityFilteredPage : IFilteredPage
    {
        /// <summary>
        /// Looked up by identifier on first use, then reused for every later property read.
        /// </summary>
        private Page _page;
        private readonly PagesCollection _pages;
        private readonly System.Guid _pageIdentifier;

        public IdentityFilteredPage(PagesCollection pages, System.Guid pageIdentifier)
        {
            _pages = pages;
            _pageIdentifier = pageIdentifier;
        }

        private Page SectionPage
        {
            get { return _page ?? (_page = _pages.GetPageByIdentifierInternal(_pageIdentifier)); }
        }

        public System.Guid PageIdentifier
        {
            get { return _pageIdentifier; }
        }

        public IList<CanvasItem> CanvasItems
        {
            get { return SectionPage.CanvasItemsInternal; }
        }

        public FontsCollection Fonts
        {
            get { return SectionPage.Fonts; }
        }

        public System.Drawing.RectangleF EvaluationBounds
        {
            get { return SectionPage.EvaluationBounds; }
        }

        public string[] EvaluationMessage
        {
            get { return SectionPage.EvaluationMessage; }
        }

        public bool IsEval
        {
            get { return SectionPage.IsEval; }
        }

        public System.Collections.IList Bookmarks
        {
            get { return SectionPage.Bookmarks; }
        }

        public Margins Margins
        {
            get { return SectionPage.Margins; }
        }

        public float Width
        {
            get { return SectionPage.Width; }
        }

        public float Height
        {
            get { return SectionPage.Height; }
        }

        public Units Units
        {
            get { return SectionPage.Units; }
        }

        public PageOrientation Orientation
        {
            get { return SectionPage.Orientation; }
        }

        public System.Drawing.Font Font
        {
            get { return SectionPage.Font; }
        }

        public System.Drawing.SizeF Size
        {
            get { return SectionPage.Size; }
        }
    }

    internal class PageRangeFilteredDocument : IFilteredDocument
    {
        private readonly IEnumerable<IFilteredPage> _pages;
        private readonly int _pagesCount;

        public PageRangeFilteredDocument(IFilteredDocument document, string range, IDictionary<int, int> pagesMap)
        {
            if (document == null)
                throw new System.ArgumentNullException("document");
            // The page list and the count are fixed here; pagesMap is filled as a side effect.
            _pages = GetFilteredPages(range, document, pagesMap, out _pagesCount);
        }

        private static IEnumerable<IFilteredPage> GetFilteredPages(string range, IFilteredDocument sourceDocument, IDictionary<int, int> pagesMap, out int pagesCount)
        {
            int[] pagesToAdd;
            // Filter the specified pages
            if (ParseCommaDelimitedPageList(range, sourceDocument.PagesCount, out pagesToAdd))
            {
                var filteredPages = new System.Collections.Generic.List<IFilteredPage>(pagesToAdd.Length);
                foreach (int p in pagesToAdd)
                {
                    // Numbers outside 1..PagesCount are skipped. Only single numbers can reach
                    // this check out of range, because the parser already clamps ranges.
                    if (p > 0 && p <= sourceDocument.PagesCount)
                    {
                        int pageCounter = 0;
                        // Page p is found by walking the source enumeration from the start, so
                        // each request costs a fresh pass. A page that is requested twice is added
                        // twice.
                        foreach (IFilteredPage page in sourceDocument.Pages)
                        {
                            if (((p - 1) == pageCounter))
                            {
                                filteredPages.Add(page);
                                // Keys are 1-based source page numbers and values are 0-based
                                // positions in the result; for a repeated page, the first position
                                // wins. For example, "3,1,3" adds pages 3, 1 and 3 and maps 3 to 0
                                // and 1 to 1.
                                if (pagesMap != null && !pagesMap.ContainsKey(p))
                                    pagesMap[p] = filteredPages.Count - 1;
                                break;
                            }
                            pageCounter++;
                        }
                    }
                }
                pagesCount = filteredPages.Count;
                return filteredPages.AsReadOnly();
            }
            // No range specified, add all pages
            pagesCount = sourceDocument.PagesCount;
            // Without a usable range, each page maps to its own 0-based position (page 1 to 0,
            // page 2 to 1), overwriting any earlier entries for those keys.
            if (pagesMap != null)
            {
                for (int i = 0; i < pagesCount; i++)
                    pagesMap[i + 1] = i;
            }
            // The source's own enumerable is returned, so its pages are produced again each time
            // this is enumerated.
            return sourceDocument.Pages;
        }

        //Comma Delimited: 1,2,4,5,8,10-13,18
        // Range parts are expanded only within 1..maxPage.
        private static bool ParseCommaDelimitedPageList(string rangeStr, int maxPage, out int[] pageNumbers)
        {
            // Returning false makes the caller keep every page.
            if (string.IsNullOrEmpty(rangeStr))
            {
                pageNumbers = null;
                return false;
            }
            string parseStr = rangeStr;
            // Any character other than digits, spaces, commas and dashes rejects the whole range,
            // which also falls back to all pages.
            if(-1 != FindCharPosNotInSet(parseStr, " 0123456789,-"))
            {
                pageNumbers = null;
                return false;
            }

            System.Collections.ArrayList arLst = new System.Collections.ArrayList();
            string rangePart = null;
            string curStr = parseStr;
            int curDelimPos;

            // Each pass takes the text before the next comma as rangePart and keeps the rest. The
            // loop ends after a part with no comma after it. For example, "2,5-7" gives the parts
            // "2" and "5-7".
            do
            {
                curDelimPos = curStr.IndexOf(',');
                if (rangePart != null)
                    rangePart = null;
                if (curDelimPos != -1)
                {
                    // In a do-while, continue jumps to the condition. That condition still sees a
                    // comma at position zero, so the loop goes on with the shortened string.
                    if (curDelimPos == 0)
                    {
                        // Empty page reference - just skip to the next comma
                        curStr = curStr.Substring(curDelimPos + 1);
                        continue;
                    }

                    // Extract the first range
                    rangePart = curStr.Substring(0, curDelimPos);
                    curStr = curStr.Substring(curDelimPos+1);
                    if (curStr.Length == 0)
                    {
                        // If there's nothing after the last comma,
                        // just ignore it
                        curStr = null;
                        curDelimPos = -1;
                    }
                }
                else
                {
                    rangePart = curStr;
                }

                int dashPos = rangePart.IndexOf('-');
                if (dashPos == -1)
                {
                    // No dash, just a single page number
                    int iSinglePage;
                    // Convert.ToInt32 trims surrounding spaces; a number too large for int fails
                    // the parse as a format error does.
                    try{iSinglePage = System.Convert.ToInt32(rangePart, System.Globalization.CultureInfo.InvariantCulture);}
                    catch(System.FormatException){pageNumbers = null; return false;}
                    catch(System.OverflowException){pageNumbers = null; return false;}
                    arLst.Add(iSinglePage);
                }
                else
                {
                    // The part is split at its first dash. A second dash leaves the end
                    // unparsable, so "1-2-3" yields the end "2-3", which fails and rejects the
                    // whole range. A trailing dash, as in "3-", leaves an empty end that fails the
                    // same way.
                    if (dashPos != 0)
                    {
                        string start = rangePart.Substring(0, dashPos);
                        string end = rangePart.Substring(dashPos + 1);
                        int iStart;
                        int iEnd;
                        try
                        {
                            iStart = System.Convert.ToInt32(start, System.Globalization.CultureInfo.InvariantCulture);
                            iEnd = System.Convert.ToInt32(end, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (System.FormatException) { pageNumbers = null; return false; }
                        catch (System.OverflowException) { pageNumbers = null; return false; }

                        // The ends may come in either order and are clamped to 1..maxPage. With 10
                        // pages, "12-8" adds 8, 9 and 10, and "0-2" adds 1 and 2.
                        int iLast = System.Math.Min(System.Math.Max(iStart, iEnd), maxPage);
                        for (int iCurPage = System.Math.Max(System.Math.Min(iStart, iEnd), 1); iCurPage <= iLast && iCurPage > 0; iCurPage++)
                        {
                            arLst.Add(iCurPage);
                        }
                    }
                    else
                    {
                        // Bad range format: a range starting with a dash
                        pageNumbers = null;
                        return false;
                    }
                }
            } while (curDelimPos != -1);

            // Pages keep the order in which they were written, duplicates included, so "3,1-2,3"
            // gives 3, 1, 2, 3.
            pageNumbers = arLst.ToArray(typeof(int)) as int[];
            return true;
        }

        /// <summary>
        /// Returns the index of the first char in searchStr that does not appear in setOfCharacters.
        /// Returns -1 if all chars in searchStr appear in setOfCharacters.
        /// </summary>
        private static int FindCharPosNotInSet(string searchStr, string setOfCharacters)
        {
            for (int i = 0; i < searchStr.Length; ++i)
            {
                if (setOfCharacters.IndexOf(searchStr[i]) == -1)
                    return i;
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
