/*
 * Implements text search and rectangle selection over a paged document whose pages come from the
 * abstract GetPage. Find builds a lazy query: it walks page indices from the start position in the
 * search direction, takes the text items at or beyond the start item, and matches a literal regex
 * built from the search text against each item's newline-free text. It then keeps only results
 * strictly after, or when searching backward strictly before, startFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Model
{
	public abstract class BaseDocumentModelImpl : DocumentModel, IPageDocument
	{
		/// <summary>
		/// Enumeration is lazy, so a caller taking only the first result stops scanning at that
		/// page.
		/// </summary>
		public sealed override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom) {
			return
				GetPagePositions(startFrom, options.SearchBackward)
					.SelectMany(
						pageStartPos => GetTextItems(options, pageStartPos),
						(pageStartPos, textItem) => new {pageStartPos, textItem})
					.SelectMany(
						b => FindStringMatches(b.textItem, options),
						(b, textRange) => SearchResult.Create(b.pageStartPos.PageIndex, b.textItem.ItemIndex, textRange,
							GetItemText(b.textItem), b.textItem.Bounds))
					.Where(result => IsResultNextTo(result, startFrom, options.SearchBackward));
		}

		public override string GetItemText(SearchResult result) {
			// An item that is not a TextItem yields an empty string.
			var textItem = GetPage(result.PageIndex).GetItem(result.ItemIndex) as TextItem;

			return textItem == null ? string.Empty : GetItemText(textItem);
		}

		private static string GetItemText(TextItem textItem) {
			// Each character is replaced one for one, so lengths stay equal and match ranges still
			// line up with the text.
			return textItem.Text.Replace('\n', ' ').Replace('\r', ' ').Replace('\t', ' ');
		}

		public abstract IPage GetPage(int pageIndex);

		public override void SelectItems(int pageIndex, Rect frame, bool append = true) {
			var items = GetPage(pageIndex).GetItems().Where(i => i.Bounds.IntersectsWith(frame));
			// Appends only when append is true, a selection exists and it is on the same page;
			// otherwise the selection is replaced.
			this.CurrentSelection = (!this.CurrentSelection.IsEmpty && this.CurrentSelection.PageIndex == pageIndex && append) ?
				this.CurrentSelection.Append(items) : new DocumentSelection(pageIndex, items);
		}

		private IEnumerable<TextItem> GetTextItems(FindOptions options, SearchResult startFrom) {
			var page = GetPage(startFrom.PageIndex);
			var itemIndex = startFrom.ItemIndex;
			var canvasItems = page.GetItems().OfType<TextItem>().ToList();

			// Filters on each item's ItemIndex, not on its position in the list.
			return (options.SearchBackward ? SeqFor(canvasItems.Count - 1, i => i >= 0, i => i - 1).Where(i => canvasItems[i].ItemIndex <= itemIndex)
						: SeqFor(0, i => i < canvasItems.Count, i => i + 1).Where(i => canvasItems[i].ItemIndex >= itemIndex))
					.Select(index => canvasItems[index]);
		}

		private static bool IsResultNextTo(IComparable<SearchResult> result, SearchResult position, bool searchBackward) {
			// The sign is flipped for backward search, and an equal result, such as the start hit
			// itself, is excluded.
			return result.CompareTo(position) * (searchBackward ? -1 : 1) > 0;
		}

		private IEnumerable<SearchResult> GetPagePositions(SearchResult startFrom, bool backward) {
			int inverseOrder = backward ? -1 : 1;
			Func<int, SearchResult> mapFunction = pageNumber => {
				// Each page maps to a position at its first item, or at its last when backward,
				// and the start page maps to startFrom itself so item filtering begins at the
				// start item.
				var pageSearchResult = SearchResult.Create(pageNumber, backward ? int.MaxValue : 0, Range.Empty);
				return pageSearchResult.CompareTo(startFrom) * inverseOrder < 0 ? startFrom : pageSearchResult;
			};

			// A null PageCount gives -1, so the forward sequence is empty.
			Func<int> getLastPageIndex = () => this.PageCount.GetValueOrDefault() - 1;
			var pages = backward
				? SeqFor(startFrom == SearchResult.PastEnd ? getLastPageIndex() : startFrom.PageIndex, i => i >= 0, i => i - 1)
				: SeqFor(startFrom == SearchResult.BeforeBegin ? 0 : startFrom.PageIndex, i => i <= getLastPageIndex(), i => i + 1);

			return pages.Select(mapFunction);
		}

		private static IEnumerable<T> SeqFor<T>(T start, Func<T, bool> condition, Func<T, T> update) {
			T value = start;
			while (condition(value)) {
				yield return value;
				value = update(value);
			}
		}

		private static IEnumerable<Range> FindStringMatches(TextItem textItem, FindOptions options) {
			var text = textItem.Text;
			var adjustRange = new Func<Range, Range>(range => range);
			// Removing newlines lets a phrase split across lines match; ranges are then mapped
			// back onto the original text.
			if (text.Contains('\n')) {
				text = text.Replace("\n", "");
				adjustRange = range => AdjustTextRange(range, textItem.Text);
			}

			var matches = CreateRegExp(options).Matches(text)
				.Cast<Match>()
				.Select(match => adjustRange(new Range(match.Index, match.Length)));
			// Backward search also reverses the matches within an item.
			return options.SearchBackward == false ? matches : matches.Reverse();
		}

		/// <summary>
		/// Each '\n' at or before start moves start right, and each one later inside the range
		/// lengthens it. Example: "ab\ncd" is stripped to "abcd"; the match "bc" at (1,2) becomes
		/// (1,3), covering "b\nc".
		/// </summary>
		private static Range AdjustTextRange(Range range, string originalText) {
			int start = range.Start;
			int length = range.Length;
			for( int i =0; i < start + length; i++ ) {
				if( originalText[i] == '\n' ) {
					if( i <= start )
						start++;
					else
						length++;
				}
			}

			return (start >= 0 && length > 0) ? new Range(start, length) : Range.Empty;
		}

		private static Regex CreateRegExp(FindOptions options) {
			var expression = new StringBuilder();
			foreach (char ch in options.Text) {
				// Regex metacharacters are escaped, so the search text matches literally.
				if ("\\|[]()+*.{}$^?".IndexOf(ch) >= 0)
					expression.Append('\\');
				expression.Append(ch);
			}

			if (options.WholeWord) {
				expression.Insert(0, @"\b");
				expression.Append(@"\b");
			}

			RegexOptions regexOptions = RegexOptions.Multiline;
			if (options.MatchCase == false)
				regexOptions |= RegexOptions.IgnoreCase;
			return new Regex(expression.ToString(), regexOptions);
		}
	}
}
