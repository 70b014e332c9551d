using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using GrapeCity.QuaveRen.Design.Win.Internal;
using Enumerable = System.Linq.Enumerable;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// A document model with abstract notion of document: an array of pages.
    /// </summary>
    /// <remarks>This class provides generic implementations for <see cref="SelectItems"/> and <see cref="Find"/> methods.</remarks>
    public abstract class BaseDocumentModelImpl : DocumentModel, IPageDocument
    {
        /// <summary>
        /// Gets you the page that may serve as viewer panel. Please, note, that this
        /// is not a viewer surface, but the document page in fact.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index of <see cref="DocumentModel.IPage"/> to get.</param>
        /// <remarks> The page index is zero-based. For the page located after the last
        /// rendered page index may be passed in order to obtain the <see cref="DocumentModel.IPage"/>
        /// to put page panel on.
        /// </remarks>
        /// <returns><see cref="DocumentModel.IPage"/> with the specified number</returns>
        public abstract DocumentModel.IPage GetPage(int pageIndex);

        /// <summary>
        /// Searches text surface content for occurrence of certain string and
        /// returns a vector of positions of the found occurrences.
        /// </summary>
        /// <remarks>
        /// The method is used by the viewer for searching in the document.
        /// </remarks>
        /// <param name="options"><see cref="FindOptions"/>Search Options</param>
        /// <param name="startFrom">Start position of the search.</param>
        /// <returns>
        /// The collection of SearchResult matching search request ordered by position,
        /// empty collection if no match is found, or null if string search is not possible.
        /// </returns>
        public sealed override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            // The query is lazy, so pages are fetched and searched only as the caller enumerates;
            // results come in search direction, and the final filter drops anything at or before
            // the start position, so a repeated search does not return the current hit again.
            return from pageStartPos in GetPagePositions(startFrom, options.SearchBackward)
                   from textItem in GetTextItems(options, pageStartPos)
                   from textRange in FindStringMatches(textItem, options)
                   select SearchResult.Create(pageStartPos.PageIndex, textItem.ItemIndex, textRange, GetItemText(textItem), textItem.Bounds)
                   into result
                   where IsResultNextTo(result, startFrom, options.SearchBackward)
                   select result;
        }

        /// <summary>
        /// Gets item content by the item index.
        /// </summary>
        /// <param name="result"><see cref="SearchResult"/></param>
        /// <returns><see cref="SearchResult"/></returns>
        public override string GetItemText(SearchResult result)
        {
            var ti = GetPage(result.PageIndex).GetItem(result.ItemIndex) as TextItem;
            return ti != null ? GetItemText(ti) : string.Empty;
        }

        private static string GetItemText(TextItem textItem)
        {
            // Line breaks and tabs become spaces so the returned text stays on one line; the
            // length is unchanged, so match ranges still index into it.
            return textItem.Text.Replace('\n', ' ').Replace('\r', ' ').Replace('\t', ' ');
        }

        /// <summary>
        /// Marks the items located on the page with the number pageIndex surface and within the
        /// specified rectangle. If pageIndex is less than zero, then all page surfaces on the
        /// document are unmarked.
        /// </summary>
        /// <param name="pageIndex">Index of page on which the area is located that should be marked.</param>
        /// <param name="frame"><see cref="Rect"/> frame to be marked.</param>
        /// <param name="append">Flag meaning that the marking should be appended to the current selection,
        /// following the Ctrl key pressing semantics.</param>
        /// <remarks>The page index is zero-based.</remarks>
        public override void SelectItems(int pageIndex, Rect frame, bool append = true)
        {
            var items = GetPage(pageIndex).GetItems().Where(i => i.Bounds.IntersectsWith(frame));
            CurrentSelection = !CurrentSelection.IsEmpty && CurrentSelection.PageIndex == pageIndex && append
                                   ? CurrentSelection.Append(items)
                                   : new DocumentSelection(pageIndex, items);
        }

        private IEnumerable<TextItem> GetTextItems(FindOptions options, SearchResult startFrom)
        {
            var page = GetPage(startFrom.PageIndex);
            var position = startFrom.ItemIndex;
            var canvasItems = page.GetItems().OfType<TextItem>().ToList();
            // Items are walked in list order, forward or reversed, and kept only if their
            // ItemIndex is on the far side of the start item; the start item itself is included
            // because a later match inside it may still follow the start position.
            return from index in options.SearchBackward ? SeqFor(canvasItems.Count - 1, i => i >= 0, i => i - 1).Where(i => canvasItems[i].ItemIndex <= position)
                    : SeqFor(0, i => i < canvasItems.Count, i => i + 1).Where(i => canvasItems[i].ItemIndex >= position)
                   select canvasItems[index];
        }

        private static bool IsResultNextTo(IComparable<SearchResult> result, SearchResult position, bool searchBackward)
        {
            // Multiplying by -1 flips the comparison for backward search, so "next" means a
            // greater result forward and a smaller one backward; an equal result never passes.
            return result.CompareTo(position) * (searchBackward ? -1 : 1) > 0;
        }

        private IEnumerable<SearchResult> GetPagePositions(SearchResult startFrom, bool backward)
        {
            var inverseOrder = backward ? -1 : 1;
            Func<int, SearchResult> makeResultAtPage = pageNumber =>
            {
                // A backward page start uses int.MaxValue as item index so that every item on the
                // page sorts before it.
                var pageStartPos = SearchResult.Create(pageNumber, backward ? int.MaxValue : 0, Range.Empty);
                // On the page holding the start position, the start itself is used instead of the
                // page edge, so items already passed on that page are skipped.
                return pageStartPos.CompareTo(startFrom) * inverseOrder < 0 ? startFrom : pageStartPos;
            };
            // A null PageCount gives -1, so a forward search checks no pages from the last-page
            // bound, and a backward search from PastEnd starts at -1 and yields nothing.
            Func<int> getLastPageIndex = () => PageCount.GetValueOrDefault() - 1;
            // The last page index is read again on every step, so pages counted while enumeration
            // is in progress are still searched.
            IEnumerable<int> pageNumbersToCheck = backward ? SeqFor(startFrom == SearchResult.PastEnd ? getLastPageIndex() : startFrom.PageIndex, i => i >= 0, i => i - 1)
                                                  : SeqFor(startFrom == SearchResult.BeforeBegin ? 0 : startFrom.PageIndex, i => i <= getLastPageIndex(), i => i + 1);
            return from pageNumber in pageNumbersToCheck
                   select makeResultAtPage(pageNumber);
        }

        private static IEnumerable<T> SeqFor<T>(T start, Func<T, bool> condition, Func<T, T> update)
        {
            for (var t = start; condition(t); t = update(t))
                yield return t;
        }

        private static IEnumerable<Range> FindStringMatches(TextItem textItem, FindOptions options)
        {
            var text = textItem.Text;
            Func<Range, Range> adjustRange = range => range;
            // Line feeds are removed before matching so a phrase broken across lines still
            // matches; the ranges found must then be mapped back onto the original text.
            if (text.Contains('\n'))
            {
                text = text.Replace("\n", "");
                adjustRange = range => AdjustTextRange(range, textItem.Text);
            }

            var result = from Match match in CreateRegExp(options).Matches(text)
                         select adjustRange(new Range(match.Index, match.Length));
            // Reversing makes matches within one item come last-first when searching backward,
            // keeping results in search order.
            return options.SearchBackward ? result.Reverse() : result;
        }

        /// <summary>
        /// Adjusts search result ranges to account for removed line feeds, by inverse transforming
        /// the ranges calculated against text with line feeds removed into ones against the same text with line feeds.
        /// </summary>
        private static Range AdjustTextRange(Range range, string originalText)
        {
            var from = range.Start;
            var length = range.Length;
            int result = from, count = length;
            // The loop bound grows as start or count grows, so each skipped line feed extends the
            // scan. Example: "ab\ncd" searched for "bc" matches at 1 length 2 in "abcd"; the line
            // feed at 2 lies inside the match, giving 1 length 3.
            for (int i = 0; i < result + count; ++i)
            {
                switch (originalText[i])
                {
                    case '\n':
                        // A line feed at or before the current start shifts the start right; one
                        // inside the match lengthens it.
                        if (i <= result)
                            result += 1;
                        else
                            count += 1;
                        break;
                }
            }

            return result >= 0 && count > 0 ? new Range(result, count) : Range.Empty;
        }

        private static Regex CreateRegExp(FindOptions options)
        {
            var pattern = new StringBuilder();
            var text = options.Text;
            // Each of these regex metacharacters is escaped, so the search text is matched
            // literally.
            var specialChars = "\\|[]()+*.{}$^?";
            for (int charIndex = 0; charIndex < text.Length; ++charIndex)
            {
                var chr = text[charIndex];
                if (specialChars.IndexOf(chr) >= 0)
                {
                    pattern.Append('\\');
                }
                pattern.Append(chr);
            }
            if (options.WholeWord)
            {
                // \b anchors need a word character at each end of the search text to take effect;
                // text that starts or ends with punctuation may then never match.
                pattern.Insert(0, "\\b");
                pattern.Append("\\b");
            }
            var regexOptions = RegexOptions.Multiline;
            if (!options.MatchCase)
            {
                regexOptions |= RegexOptions.IgnoreCase;
            }

            return new Regex(pattern.ToString(), regexOptions);
        }
    }
}
