/*
 * Turns a stream of laid-out report pages into physical sheets, each holding one or more pages
 * with a matrix transform that places that page on the sheet. The constructor normalizes the
 * settings once, and every later call reads them. CombinePages filters the requested page range,
 * builds one matrix function for the print layout mode, then groups pages either in reading order
 * or in booklet order. GetActualPageNumber maps a logical page to its sheet number with the same
 * normalized settings and arrangement rules.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ImageRenderers.PageControl
{
	/// <summary>
	/// Computes coordinates of all pages using settings.
	/// </summary>
	public sealed class PageController
	{
		/// <summary>
		/// Normalized copy produced by FixSettings; it is never replaced after construction.
		/// </summary>
		private PageControllerSettings _settings;
		private const int DummyPageIndex = -1;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="settings">Settings. Default settings is <see langword="null"/>.</param>
		public PageController(PageControllerSettings settings = null)
			=> _settings = FixSettings(settings);

		/// <summary>
		/// Returns a new settings object, so later changes to the caller's instance do not reach
		/// this controller.
		/// </summary>
		private PageControllerSettings FixSettings(PageControllerSettings settings)
		{
			if (settings == null)
				return new PageControllerSettings();
			// An unpaginated report always renders one page per sheet, whatever layout mode was
			// asked for.
			PageControllerSettings pSettings = new PageControllerSettings()
			{
				IsPaginated = settings.IsPaginated,
				PrintLayoutMode = settings.IsPaginated ? settings.PrintLayoutMode : PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage
			};
			// Size-to-fit survives only for paginated one-per-sheet output, because MakeMatrixFn
			// uses it only when the step is 1.
			pSettings.SizeToFit = pSettings.IsPaginated && pSettings.PrintLayoutMode == PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage && settings.SizeToFit;
			// Any start below 1 becomes 0, meaning no lower bound.
			pSettings.StartPage = settings.StartPage >= 1 ? settings.StartPage : 0;
			// Every negative EndPage throws, and so does a positive EndPage below the normalized
			// start; an EndPage of 0 never throws here.
			if (settings.EndPage != 0 && settings.EndPage < pSettings.StartPage) {
				throw new ArgumentException(Rendering.Properties.Resources.ResourceManager.GetString("LastPageLessStartPage"));
			}
			// EndPage 0 stays 0 (no limit) only when StartPage is 0; with StartPage 3 it becomes
			// int.MaxValue, which also means no limit.
			pSettings.EndPage = settings.EndPage >= pSettings.StartPage ? settings.EndPage : int.MaxValue;
			return pSettings;
		}

		/// <summary>
		/// Linq-query that returns range of pages from input arrangement.
		/// </summary>
		/// <param name="pages">Pages collection.</param>
		/// <param name="startPage">Start page number.</param>
		/// <param name="endPage">End page number.</param>
		/// <returns>Continuous collection of pages.</returns>
		public static IEnumerable<ILayoutPage> PageRange(IEnumerable<ILayoutPage> pages, int startPage, int endPage)
		{
			// Lazy: pages below startPage are skipped and the page that reaches or passes endPage
			// is yielded before iteration stops, so endPage is inclusive.
			foreach (var page in pages)
			{
				if (page.PageNumber < startPage)
					continue;
				yield return page;
				if (endPage != 0 && page.PageNumber >= endPage)
					break;
			}
		}

		/// <summary>
		/// Build coordinate arrangements.
		/// </summary>
		/// <param name="report">Report.</param>
		/// <param name="pageSize">Page size.</param>
		/// <param name="pages">Collection of pages.</param>
		/// <returns>Collection of page arrangements.</returns>
		public IEnumerable<Page> CombinePages(IReport report, SizeF pageSize, IEnumerable<ILayoutPage> pages)
		{
			// Step is the number of logical pages per sheet, and it sizes each group in
			// MakeSimpleMode.
			int step = GetNumberOfLogicalPagesOnSingleSheet(_settings.PrintLayoutMode);
			Func<Matrix3x2, int, Matrix3x2> matrixFn = MakeMatrixFn(report, pageSize, step);
			IEnumerable<ILayoutPage> processedPages = PageRange(pages, _settings.StartPage, _settings.EndPage);

			return _settings.PrintLayoutMode == PrintLayoutMode.BookletMode
				? MakeBookletMode(processedPages, matrixFn)
				: MakeSimpleMode(processedPages, matrixFn, step);
		}

		/// <summary>
		/// Build coordinate arrangements. Partial processing.
		/// </summary>
		/// <param name="report">Report.</param>
		/// <param name="pageSize">Page size.</param>
		/// <param name="pages">Collection of pages.</param>
		/// <param name="returnIncompletePage">If <c>true</c> - result may contain incomplete page.</param>
		/// <param name="readyPagesCount">Count of ready images.</param>
		/// <param name="lastPageNumber">Refference to the last processed page.</param>
		/// <returns>Collection of page arrangements.</returns>
		public IEnumerable<Page> CombinePages(IReport report, SizeF pageSize, IEnumerable<ILayoutPage> pages, bool returnIncompletePage, int readyPagesCount, ref int lastPageNumber)
		{
			// lastPageNumber is an in/out 1-based cursor for the next page to place; each call
			// advances it by at most one sheet.
			int step = GetNumberOfLogicalPagesOnSingleSheet(_settings.PrintLayoutMode);
			int beginPageNumber = _settings.StartPage;
			if (beginPageNumber <= 0)
				beginPageNumber = 1;
			if (lastPageNumber < beginPageNumber)
				lastPageNumber = beginPageNumber;

			if (_settings.EndPage > 0 && lastPageNumber > _settings.EndPage)
				return Enumerable.Empty<Page>();

			// Return empty set if we don't have sufficient amount of pages.
			if (readyPagesCount < lastPageNumber - 1 + step && !returnIncompletePage)
				return Enumerable.Empty<Page>();

			// Example with step 2 and nothing yet placed: the cursor is 1 and readyPagesCount is
			// 3, so 3 >= 2 and the cursor moves to min(4, 3) = 3, taking pages 1–2. On the next
			// call the cursor is 3 and 3 < 4, so the call is empty unless returnIncompletePage,
			// which gives cursor 4 and page 3 alone.
			int result = lastPageNumber;
			lastPageNumber = Math.Min(readyPagesCount + 1, lastPageNumber + step);
			// The cursor stops one past EndPage, so the Take below never goes beyond the last
			// requested page.
			if (_settings.EndPage > 0 && lastPageNumber > _settings.EndPage)
				lastPageNumber = _settings.EndPage + 1;

			// The cursor did not move, so there are no new ready pages.
			if (lastPageNumber == result)
				return Enumerable.Empty<Page>();

			Func<Matrix3x2, int, Matrix3x2> matrixFn = MakeMatrixFn(report, pageSize, step);

			// Skip and Take count positions, so pages must start with page 1 in order. In booklet
			// mode only this one sheet's slice is arranged.
			return _settings.PrintLayoutMode == PrintLayoutMode.BookletMode
				? MakeBookletMode(pages.Skip(result - 1).Take(lastPageNumber - result), matrixFn)
				: MakeSimpleMode(pages.Skip(result - 1).Take(lastPageNumber - result), matrixFn, step);
		}

		/// <summary>
		/// Returns the number of the sheet that holds the given page using current settings.
		/// </summary>
		/// <param name="pageNumber">Page number.</param>
		/// <param name="bookletPagesCount">Page count in case of booklet.</param>
		/// <returns>Sheet number, or -1 if the page is not printed.</returns>
		public int GetActualPageNumber(int pageNumber, int bookletPagesCount)
		{
			// Pages after a positive EndPage get -1.
			if (_settings.EndPage <= 0 || pageNumber <= _settings.EndPage)
			{
				if (_settings.StartPage > 0)
				{
					// Shifts numbering so that StartPage becomes page 1 of the output.
					pageNumber = pageNumber - _settings.StartPage + 1;
				}

				if (pageNumber > 0)
				{
					int index = pageNumber - 1;
					// Example for four-up: page 6 with no start gives index 5, and 5 / 4 + 1 = 2.
					switch (_settings.PrintLayoutMode)
					{
						case PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage:
							return pageNumber;
						case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
							return index / 2 + 1;
						case PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage:
							return index / 4 + 1;
						case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
							return index / 8 + 1;
						// The booklet sheet is found by searching the same arrangement
						// MakeBookletMode uses, so bookletPagesCount must equal the count passed
						// there.
						case PrintLayoutMode.BookletMode:
							IList<int>[] bookletArrangement = GetBookletPageArrangement(bookletPagesCount);
							for (int i = 0; i < bookletArrangement.Length; i++)
							{
								var pageSet = bookletArrangement[i];
								if (pageSet[0] == index || pageSet[1] == index)
									return i + 1;
							}
							break;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Fills groups of n pages in reading order; each page gets the transform for its slot in
		/// the group. Empty input yields no sheets.
		/// </summary>
		private static IEnumerable<Page> MakeSimpleMode(
			IEnumerable<ILayoutPage> pages,
			Func<Matrix3x2, int, Matrix3x2> matrixFn,
			int n)
		{
			using (var e = pages.GetEnumerator())
			{
				bool end = false;
				while (!end)
				{
					PageItem[] childs = new PageItem[n];
					int i = 0;
					for (; i < n; ++i)
					{
						if (!e.MoveNext())
						{
							end = true;
							break;
						}

						childs[i] = new PageItem(e.Current, MakeTransformFn(matrixFn, i));
					}
					// The last group may be short; it is trimmed so that Content holds no default
					// items.
					if (i > 0)
					{
						Array.Resize(ref childs, i);
						yield return new Page(childs);
					}
				}
			}
		}

		/// <summary>
		/// Booklet order pairs pages from both ends, so the whole sequence is read into a list
		/// first.
		/// </summary>
		private static IEnumerable<Page> MakeBookletMode(
			IEnumerable<ILayoutPage> pages,
			Func<Matrix3x2, int, Matrix3x2> matrixFn)
		{
			// Pages should be read from the beginning until the end.
			var queue = pages.ToList();
			IList<int>[] pageArrangement = GetBookletPageArrangement(queue.Count);
			for (int i = 0; i < pageArrangement.Length; ++i)
			{
				IList<int> pageIndices = pageArrangement[i];
				// Each side holds at least one page, because its index i is below the side count,
				// which never exceeds the page count.
				bool chain = pageIndices[0] >= 0 && pageIndices[1] >= 0;
				PageItem[] childs = new PageItem[chain ? 2 : 1];
				int e = 0, j = 0;
				for (; e < 2; ++e)
				{
					int index = pageIndices[e];
					if (index >= 0)
					{
						// The slot e, not j, picks the transform, so a lone page keeps its half of
						// the sheet.
						childs[j++] = new PageItem(queue[index], MakeTransformFn(matrixFn, e));
						queue[index] = null;
					}
				}
				yield return new Page(childs);
			}
		}

		/// <summary>
		/// Number of sheet sides: four pages per folded sheet, two sides each. Example: 5 pages
		/// gives ceil(1.25) * 2 = 4; 0 or 1 page is returned unchanged.
		/// </summary>
		internal static int GetActualPageCount(int pageCount)
		{
			return pageCount > 1 ? ((int)Math.Ceiling(pageCount / 4.0)) * 2 : pageCount;
		}

		/// <summary>
		/// Each entry holds two 0-based page indices, one per slot, with -1 for a blank slot.
		/// </summary>
		internal static IList<int>[] GetBookletPageArrangement(int pageCount)
		{
			var n = GetActualPageCount(pageCount);
			var actualPageCount = n;
			var result = new IList<int>[actualPageCount];
			for (int i = 0; i < actualPageCount; ++i)
			{
				// Pairs side i with the page mirrored from the end of the 2n slots. Example for 8
				// pages: n is 4, so sides 0–3 pair {7,0}, {1,6}, {5,2}, {3,4}. With 5 pages,
				// indices 5–7 become -1.
				int n2 = actualPageCount * 2 - i - 1;
				n2 = n2 >= pageCount ? -1 : n2;
				// Even sides put the mirrored page in slot 0; odd sides put it in slot 1.
				bool odd = i % 2 == 0;
				result[i] = odd
					? new int[2] { n2, i }
					: new int[2] { i, n2 };
			}
			return result;
		}

		/// <summary>
		/// Binds a slot index so that each PageItem carries a one-argument transform.
		/// </summary>
		private static Func<Matrix3x2, Matrix3x2> MakeTransformFn(
			Func<Matrix3x2, int, Matrix3x2> matrixFn,
			int step)
			=> m => matrixFn(m, step);

		/// <summary>
		/// Returns a function of (sheet matrix, slot) that yields the matrix for the page in that
		/// slot.
		/// </summary>
		private Func<Matrix3x2, int, Matrix3x2> MakeMatrixFn(IReport report, SizeF pageSize, int n)
		{
			float angle = 0, scaleX = 1, scaleY = 1;

			// A zero dimension gives an identity transform and avoids dividing by zero below.
			if (pageSize.Width == 0 || pageSize.Height == 0)
				return (original, step) => original;
			if (n == 1)
			{
				if (_settings.SizeToFit && report.Body.Columns == 1)
				{
					// pageSize must be in twips, since it is combined with ToTwips values.
					// Example: width 12240 with 1440 margins and a report width of 10000 gives
					// 9360 / 10000 = 0.936.
					float scale = (pageSize.Width - report.LeftMargin.ToTwips() - report.RightMargin.ToTwips()) / report.Width.ToTwips();
					// If the page height is valid, the smaller ratio is taken so that the page
					// fits both ways with uniform scale.
					if (report.PageHeight.IsValid && report.PageHeight > Length.Zero)
					{
						float dY = pageSize.Height / report.PageHeight.ToTwips();
						scale = Math.Min(scale, dY);
					}
					return (matrix, step) => MatrixEx.Scale(MatrixEx.Translate(matrix, report.LeftMargin.ToTwips(), 0, MatrixOrderEx.Prepend), scale, scale, MatrixOrderEx.Prepend);
				}
				return (original, step) => original;
			}

			angle = GetRotateAngle(_settings.PrintLayoutMode);
			var logicalPageSize = GetLogicalPageSize(pageSize, _settings.PrintLayoutMode);
			// Scales shrink the full sheet to one slot. Example for two-up on 12240 × 15840: X is
			// 15840 / 24480 ≈ 0.647 and Y is 12240 / 15840 ≈ 0.773.
			scaleX = logicalPageSize.Width / pageSize.Width;
			scaleY = logicalPageSize.Height / pageSize.Height;
			return (original, step) => MatrixEx.Scale(
				MatrixEx.Rotate(GetTranslateMatrix(original, pageSize, step, _settings.PrintLayoutMode), angle, MatrixOrderEx.Prepend),
				scaleX,
				scaleY,
				MatrixOrderEx.Prepend);
		}

		private static SizeF GetLogicalPageSize(SizeF physicalPageSize, PrintLayoutMode layoutMode)
		{
			switch (layoutMode)
			{
				case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
					// Two-up and booklet slots are half the sheet height by the full width, with
					// width and height swapped for the quarter-turn rotation.
					return new SizeF(physicalPageSize.Height / 2, physicalPageSize.Width);
				case PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage:
					return new SizeF(physicalPageSize.Width / 2, physicalPageSize.Height / 2);
				case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
					return new SizeF(physicalPageSize.Height / 4, physicalPageSize.Width / 2);
				case PrintLayoutMode.BookletMode:
					return new SizeF(physicalPageSize.Height / 2, physicalPageSize.Width);
			}
			return physicalPageSize;
		}
		private static Matrix3x2 GetTranslateMatrix(Matrix3x2 matrix, SizeF pageSize, int step, PrintLayoutMode layoutMode)
		{
			// The x offset of the full sheet width goes with the quarter-turn from GetRotateAngle;
			// the odd slot is shifted down by half the height.
			if (layoutMode == PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage || layoutMode == PrintLayoutMode.BookletMode)
				matrix = MatrixEx.Translate(matrix, pageSize.Width, pageSize.Height * (step % 2) / 2, MatrixOrderEx.Prepend);
			else if (layoutMode == PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage)
			{
				// Unrotated 2 × 2 grid: slot 0 top-left, 1 top-right, 2 bottom-left, 3
				// bottom-right.
				int index4 = step % 4;
				float x = 0, y = 0;
				switch (index4)
				{
					case 1:
						x = pageSize.Width / 2;
						break;
					case 2:
						y = pageSize.Height / 2;
						break;
					case 3:
						x = pageSize.Width / 2;
						y = pageSize.Height / 2;
						break;
				}
				matrix = MatrixEx.Translate(matrix, x, y, MatrixOrderEx.Prepend);
			}
			else if (layoutMode == PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage)
			{
				int index8 = step % 8;
				// Rotated grid of four rows of two. Even slots use x = W and odd slots use x = W /
				// 2; each pair of slots shares a row. Example: slot 5 gives (W / 2, H / 2).
				float x = step % 2 == 0 ? pageSize.Width : pageSize.Width / 2;
				float y = 0;
				switch (index8)
				{
					case 0:
					case 1:
						y = 0;
						break;
					case 2:
					case 3:
						y = pageSize.Height / 4;
						break;
					case 4:
					case 5:
						y = pageSize.Height / 2;
						break;
					case 6:
					case 7:
						y = pageSize.Height / 4 * 3;
						break;
				}
				matrix = MatrixEx.Translate(matrix, x, y, MatrixOrderEx.Prepend);
			}

			return matrix;
		}

		/// <summary>
		/// A quarter-turn applies to the layouts whose slots are wider than they are tall.
		/// </summary>
		private static float GetRotateAngle(PrintLayoutMode mode)
		{
			switch (mode)
			{
				case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
				case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
				case PrintLayoutMode.BookletMode:
					return (float)Math.PI / 2;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Sets both the group size in MakeSimpleMode and the chunk size in partial CombinePages.
		/// </summary>
		private static int GetNumberOfLogicalPagesOnSingleSheet(PrintLayoutMode mode)
		{
			switch (mode)
			{
				case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
				case PrintLayoutMode.BookletMode:
					return 2;
				case PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage:
					return 4;
				case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
					return 8;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Represents a single region with transformation matrix.
		/// </summary>
		public struct PageItem
		{
			/// <summary>
			/// Content.
			/// </summary>
			public readonly ILayoutPage Content;
			/// <summary>
			/// Matrix transformer.
			/// </summary>
			public readonly Func<Matrix3x2, Matrix3x2> Transform;
			/// <summary>
			/// Transform takes the sheet matrix and returns the matrix for drawing Content.
			/// </summary>
			internal PageItem(ILayoutPage content, Func<Matrix3x2, Matrix3x2> transform)
			{
				Content = content;
				Transform = transform;
			}
		}

		/// <summary>
		/// Represents a page with images arrangement.
		/// </summary>
		public struct Page
		{
			/// <summary>
			/// Array of content.
			/// </summary>
			public readonly PageItem[] Content;

			/// <summary>
			/// Width and Height read the first item, so every Page built here has at least one
			/// populated item.
			/// </summary>
			internal Page(PageItem[] content)
				=> Content = content;

			/// <summary>
			/// Gets width of the single page.
			/// </summary>
			public float Width => Content[0].Content.Width;

			/// <summary>
			/// Gets height of the single page.
			/// </summary>
			public float Height => Content[0].Content.Height;
		}
	}
}
