/*
 * Searches the text items of a paged document by building a regular expression from the find
 * options and yielding matches lazily, page by page and item by item, forward or backward. Find
 * walks the page start positions from GetPagePositions, the text items on each page from
 * GetTextItems, and the ranges in each item from FindStringMatches, then drops any result not
 * strictly past the start position. Derived classes supply pages through GetPage, and selection
 * and item text are read through the same method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Base implementation of <see cref="DocumentModel"/> for documents that render them dynamically.
	/// </summary>
	public abstract class BaseDocumentModelImpl : DocumentModel, IPageDocument
	{
		/// <inheritdoc />
		public abstract IPage GetPage(int pageIndex);

		/// <inheritdoc />
		public sealed override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
		{
			// Each result sits strictly beyond startFrom, so passing the last result back in moves
			// the search to the next match rather than repeating it.
			return GetPagePositions(startFrom, options.SearchBackward)
				.SelectMany(pageStartPos => GetTextItems(options, pageStartPos),
					(pageStartPos, textItem) => new {pageStartPos, textItem})
				.SelectMany(x => FindStringMatches(x.textItem, options),
					(x, textRange) => SearchResult.Create(
						x.pageStartPos.PageIndex, x.textItem.ItemIndex, textRange, GetItemText(x.textItem), x.textItem.Bounds))
				.Where(result => IsResultNextTo(result, startFrom, options.SearchBackward));
		}

		/// <inheritdoc/>
		public override string GetItemText(SearchResult result)
		{
			// A result that points at a non-text item yields an empty string.
			var textItem = GetPage(result.PageIndex).GetItem(result.ItemIndex) as TextItem;
			return textItem == null ? string.Empty : GetItemText(textItem);
		}

		private static string GetItemText(TextItem textItem)
		{
			// Each control character becomes exactly one space, so the text keeps its length and
			// match ranges still index into it.
			return textItem.Text.Replace('\n', ' ').Replace('\r', ' ').Replace('\t', ' ');
		}

		/// <inheritdoc />
		public override void SelectItems(int pageIndex, Rect frame, bool append = true)
		{
			var items = GetPage(pageIndex).GetItems().Where(i => i.Bounds.IntersectsWith(frame));
			// A new selection starts when nothing is selected, when the page differs, or when
			// append is false; otherwise the items are added to the current selection.
			CurrentSelection = CurrentSelection.IsEmpty || CurrentSelection.PageIndex != pageIndex || !append
				? new DocumentSelection(pageIndex, items)
				: CurrentSelection.Append(items);
		}

		private IEnumerable<TextItem> GetTextItems(FindOptions options, SearchResult startFrom)
		{
			var page = GetPage(startFrom.PageIndex);
			var itemIndex = startFrom.ItemIndex;
			var canvasItems = page.GetItems().OfType<TextItem>().ToList();
			// Items are kept by their ItemIndex relative to the start, so a backward page position
			// carrying int.MaxValue includes every item.
			return (options.SearchBackward
				? SeqFor(canvasItems.Count - 1, i => i >= 0, i => i - 1).Where(i => canvasItems[i].ItemIndex <= itemIndex)
				: SeqFor(0, i => i < canvasItems.Count, i => i + 1).Where(i => canvasItems[i].ItemIndex >= itemIndex))
				.Select(index => canvasItems[index]);
		}

		private static bool IsResultNextTo(IComparable<SearchResult> result, SearchResult position, bool searchBackward)
		{
			// The comparison is strict and its sign flips when searching backward, so a result
			// equal to the position is excluded.
			return (result.CompareTo(position) * (searchBackward ? -1 : 1)) > 0;
		}

		private IEnumerable<SearchResult> GetPagePositions(SearchResult startFrom, bool backward)
		{
			int inverseOrder = backward ? -1 : 1;

			Func<int, SearchResult> result = pageNumber =>
			{
				var position = SearchResult.Create(pageNumber, backward ? int.MaxValue : 0, Range.Empty);
				// Only the first page's start lies behind startFrom, so the search resumes at
				// startFrom there and at the page edge everywhere else.
				return (position.CompareTo(startFrom) * inverseOrder) < 0 ? startFrom : position;
			};

			// The last index is re-read on each step, and a null PageCount gives -1, so a forward
			// search then visits no pages.
			Func<int> getLastPageIndex = () => ((PageCount ?? 0) - 1);

			var indexSequence = backward ?
				SeqFor(startFrom == SearchResult.PastEnd ? getLastPageIndex() : startFrom.PageIndex, i => i >= 0, i => i - 1) :
				SeqFor(startFrom == SearchResult.BeforeBegin ? 0 : startFrom.PageIndex, i => i <= getLastPageIndex(), i => i + 1);
			return indexSequence.Select(result);
		}

		private static IEnumerable<T> SeqFor<T>(T start, Func<T, bool> condition, Func<T, T> update)
		{
			for (T i = start; condition(i); i = update(i))
			{
				yield return i;
			}
		}

		private static IEnumerable<Range> FindStringMatches(TextItem textItem, FindOptions options)
		{
			var textToMatch = textItem.Text;
			Func<Range, Range> adjustRange = range => range;
			// If string contains the newline chars (\n), we need to adjust ranges and remove newlines to make calculations accurate
			if (textToMatch.Contains('\n'))
			{
				// Newlines are stripped so that a phrase split across lines still matches, and the
				// ranges are mapped back afterward.
				textToMatch = textToMatch.Replace("\n", "");
				adjustRange = range => AdjustTextRange(range, textItem.Text);
			}

			var reg = CreateRegExp(options);
			var ranges = reg
				.Matches(textToMatch)
				.Cast<Match>()
				.Select(match => adjustRange(new Range(match.Index, match.Length)));
			// In a backward search, matches within an item are yielded last to first.
			return options.SearchBackward ? ranges.Reverse() : ranges;
		}

		/// <summary>
		/// Adjusts the text range if the text contains the newline (\n) chars.
		/// </summary>
		/// <param name="range"></param>
		/// <param name="originalText"></param>
		/// <returns></returns>
		private static Range AdjustTextRange(Range range, string originalText)
		{
			var index = range.Start;
			var length = range.Length;
			// The bound grows with index and length. For example, with "ab\ncd" a match at (2,2)
			// in "abcd" meets '\n' at i=2 ≤ 2, which moves the start to 3, giving (3,2), which is
			// "cd".
			for (int i = 0; i < (index + length); i++)
			{
				if (originalText[i] != '\n')
				{
					continue;
				}
				if (i <= index)
				{
					index += 1;
				}
				else
				{
					length += 1;
				}
			}
			if (index < 0 || length <= 0)
			{
				return Range.Empty;
			}
			return new Range(index, length);
		}

		private static Regex CreateRegExp(FindOptions options)
		{
			StringBuilder pattern = new StringBuilder();
			foreach (char c in options.Text)
			{
				// These characters are escaped so that the search text is matched literally.
				if (@"\|[]()+*.{}$^?".IndexOf(c) >= 0)
				{
					pattern.Append('\\');
				}
				pattern.Append(c);
			}
			if (options.WholeWord)
			{
				// Word boundaries are placed at both ends, so a whole-word search for "cat" skips
				// "cats".
				pattern.Insert(0, @"\b");
				pattern.Append(@"\b");
			}
			RegexOptions regexpOptions = RegexOptions.Multiline;
			if (!options.MatchCase)
			{
				regexpOptions |= RegexOptions.IgnoreCase;
			}
			return new Regex(pattern.ToString(), regexpOptions);
		}
	}
}
