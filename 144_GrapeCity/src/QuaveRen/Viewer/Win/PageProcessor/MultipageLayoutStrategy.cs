/*
 * Places source pages onto target sheets, one or several per sheet, and builds the affine
 * transform that draws each page into its slot. Print options come either directly or from a page
 * setup, and the pages-per-sheet count derived from them drives the index arithmetic, the page
 * counts and the grid. CreateGetLayout composes a chain of stages: pick the source indices, assign
 * the target rects, then rotate the items. GetTransform turns a layout item into a matrix, and
 * Invert reverses such a transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;
using PointF = System.Drawing.PointF;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
	internal class MultipageLayoutStrategy : IPageLayoutStrategy
	{
		public const double PagesGap = .1d;
		/// <summary>
		/// This is the smallest width or height, in inches, that GetTransform allows for a page or
		/// a target rect, so the fit ratios stay finite.
		/// </summary>
		private const double MinimalPageSizeIn = .1d;

		private readonly Func<int, PaperInfo> _getPageInfo;
		private readonly PaperInfo _paperInfo;
		private readonly int _pagesPerSheet;
		private Func<int, IEnumerable<PageLayoutItem>> _getLayout;
		private bool _rotateTargetPaper;

		private readonly PrintOptions _printOptions;

		public MultipageLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo)
			: this(pageSetup, getPageInfo, PagesGap)
		{
		}

		public MultipageLayoutStrategy(PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo)
		{
			if (printOptions == null)
				throw new ArgumentNullException(nameof(printOptions));

			_printOptions = printOptions;
			_getPageInfo = getPageInfo;
			_pagesPerSheet = GetPagesPerSheet(printOptions);
			_paperInfo = paperInfo;
			// The layout chain is built on the first call and then replaces this field. As a
			// result, the virtual CreateGetLayout and CreateGetPages run only after derived
			// constructors finish; BookletLayoutStrategy assigns its arrangement after this
			// constructor returns.
			_getLayout = index =>
			{
				_getLayout = CreateGetLayout(PagesGap);
				return _getLayout(index);
			};
		}

		public MultipageLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap)
		{
			if (pageSetup == null)
				throw new ArgumentNullException(nameof(pageSetup));

			if (getPageInfo == null)
				throw new ArgumentNullException(nameof(getPageInfo));

			_printOptions = PrintOptionsExtension.LoadFrom(PrintOptions.CreateDefault(), pageSetup);
			_getPageInfo = getPageInfo;
			_pagesPerSheet = GetPagesPerSheet(_printOptions);
			_paperInfo = new PaperInfo(pageSetup.PageSettings.PaperSize.GetSizeIn(),
				pageSetup.PageSettings.PaperOrientation == Orientation.Landscape);
			_getLayout = index =>
			{
				_getLayout = CreateGetLayout(pagesGap);
				return _getLayout(index);
			};
		}


		public virtual int GetTargetPageIndex(int sourcePageIndex)
		{
			// Integer division groups consecutive pages: with 4 pages per sheet, source page 9
			// lands on sheet 2.
			int ti = sourcePageIndex / _pagesPerSheet;
			return ti;
		}

		public ITransform GetTransform(int sourcePageIndex)
		{
			int targetPageIndex = GetTargetPageIndex(sourcePageIndex);
			// First throws if the target sheet's layout has no item for this source page.
			PageLayoutItem item = GetPageLayout(targetPageIndex).First(it => it.PageIndex == sourcePageIndex);
			return GetTransform(item);
		}

		public virtual int GetFullPageCount(int pageCount)
		{
			// Counts only completely filled sheets, whereas GetRequiredPageCount rounds up: 7
			// pages at 2 per sheet give 3 and 4.
			return (int) Math.Floor(((double) pageCount) / _pagesPerSheet);
		}

		public virtual int GetRequiredPageCount(int pageCount)
		{
			return (int) Math.Ceiling(((double) pageCount) / _pagesPerSheet);
		}

		public Size GetPageSize(int pageIndex)
		{
			Size targetPaperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
			Size size;
			// Under AsIs the sheet takes the size of the page with the same index, swapped when
			// AutoRotate is on and its orientation differs from the paper; every other scaling
			// uses the paper size.
			if (_printOptions.PageScaling == PageScaling.AsIs)
			{
				size = _getPageInfo(pageIndex).SizeIn;
				if (_printOptions.AutoRotate && !IsSameOrientation(targetPaperSize, _getPageInfo(pageIndex).SizeIn))
				{
					size = Swap(size);
				}
			}
			else
			{
				size = targetPaperSize;
				if (_rotateTargetPaper && !IsSameOrientation(size, _getPageInfo(pageIndex).SizeIn))
				{
					size = Swap(size);
				}
			}

			return size;
		}

		public Orientation GetPageOrientation(int pageIndex)
		{
			Size targetPaperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
			// Under AsIs the page keeps its own orientation unless AutoRotate is on and it differs
			// from the paper; every other scaling follows the paper.
			if (_printOptions.PageScaling == PageScaling.AsIs)
			{
				if (_printOptions.AutoRotate && !IsSameOrientation(targetPaperSize, _getPageInfo(pageIndex).SizeIn))
				{
					return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
				}
				return _getPageInfo(pageIndex).IsLandscape ? Orientation.Landscape : Orientation.Portrait;
			}

			return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
		}

		public IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex)
		{
			return _getLayout(pageIndex);
		}

		protected virtual Func<int, IEnumerable<int>> CreateGetPages()
		{
			// Sheet i takes a consecutive run of pages: with 4 per sheet, sheet 2 holds pages 8 to
			// 11.
			return i => Enumerable.Range(i*_pagesPerSheet, _pagesPerSheet);
		}

		protected virtual Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
		{
			var getPages = CreateGetPages();

			// The first stage pairs each source index with its page size; each later stage, added
			// through Combine, works on the items of the stage before it.
			Func<int, IEnumerable<PageLayoutItem>> getLayout = pageIndex =>
				getPages(pageIndex)
					.Select(i => new PageLayoutItem(i, _getPageInfo(i).SizeIn));
			Func<int, Rect> getTargetPageRect = i =>
			{
				Size targetPageSize = GetPageSize(i);
				// AsIs ignores margins, so its printable rect is the whole sheet.
				Margin margin = _printOptions.PageScaling == PageScaling.AsIs
					? Margin.Empty
					: _printOptions.Margin;
				return new Rect(margin.Left, margin.Top, targetPageSize.Width - margin.Left - margin.Right,
					targetPageSize.Height - margin.Top - margin.Bottom);
			};
			if (_pagesPerSheet == 1)
			{
				getLayout = Combine(getLayout, (index, layout) => layout.Select(item => item.SetRect(getTargetPageRect(index))));
			}
			else
			{
				// The grid is computed once from sheet 0's printable rect and then reused for
				// every sheet.
				Rect targetRect = getTargetPageRect(0);
				IEnumerable<Rect> targets = SplitPage(targetRect, _pagesPerSheet, _printOptions.PageOrder, pagesGap);
				// When the cells have the other orientation from the printable area and AutoRotate
				// is off, every item is turned 270 degrees before it is given a cell.
				if (!IsSameOrientation(targetRect.Size, targets.First().Size) && !_printOptions.AutoRotate)
				{
					getLayout = Combine(getLayout, pages => pages.Select(RotateBy270));
				}

				getLayout = Combine(getLayout,
					pages => pages
						.ZipEx(targets, (item, rect) => item.SetRect(rect)));
			}

			// With AutoRotate on, an item is turned 270 degrees when its size, swapped for odd
			// quarter turns, differs in orientation from the paper (under AsIs) or from its own
			// cell (under any other scaling).
			if (_printOptions.AutoRotate)
			{
				getLayout = Combine(getLayout,
					pages => pages
						.Select(item =>
						{
							Size targetPaperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
							Size pageSize = item.Rotate % 2 == 1 ? Swap(item.PageSize) : item.PageSize;
							bool b = _printOptions.PageScaling == PageScaling.AsIs
								? IsSameOrientation(pageSize, targetPaperSize)
								: IsSameOrientation(pageSize, item.Rect.Size);
							if (!b)
							{
								return RotateBy270(item);
							}
							return item;
						}));
			}
			else
			{
				getLayout = Combine(getLayout,
					(index, pages) => pages
						.Select(item =>
						{
							// The paper's orientation is compared with the orientation of the
							// item's own page.
							int rotation = GetRotation(_paperInfo.IsLandscape, _getPageInfo(item.PageIndex).IsLandscape);
							return item.RotateBy(rotation);
						}));
			}

			return getLayout;
		}

		private static int GetRotation(bool isPaperLandscape, bool isPageLandscape)
		{
			// Returns the number of quarter turns: 0 when both flags match, 1 otherwise.
			if (isPaperLandscape == isPageLandscape)
				return 0;
			return 1;
		}

		public static PageLayoutItem RotateBy270(PageLayoutItem item)
		{
			// Rotate counts quarter turns, since GetTransform multiplies it by 90 degrees.
			return item.RotateBy(3);
		}

		private static Func<int, IEnumerable<PageLayoutItem>> Combine(
			Func<int, IEnumerable<PageLayoutItem>> layout,
			Func<IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
		{
			return i => process(layout(i));
		}

		/// <summary>
		/// This overload also passes the sheet index to the stage.
		/// </summary>
		private static Func<int, IEnumerable<PageLayoutItem>> Combine(
			Func<int, IEnumerable<PageLayoutItem>> layout,
			Func<int, IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
		{
			return i => process(i, layout(i));
		}

		private static IEnumerable<Rect> SplitPage(Rect targetRect, int pieceCount, PageOrder order, double gap)
		{
			var targetPageIsPortrait = targetRect.Height > targetRect.Width;
			Rect itemRect;

			var rows = 1;
			var cols = 1;
			var index = targetPageIsPortrait ? 1 : 0;
			// Each halving doubles the rows and the columns in turn, starting with rows on a
			// portrait rect: 4 pieces on a portrait rect give 2 rows and 2 columns.
			for (int more = pieceCount; more > 1; more /= 2)
			{
				if (index == 1)
					rows *= 2;
				else
					cols *= 2;
				index = 1 - index;
			}
			itemRect = new Rect(targetRect.X, targetRect.Y, targetRect.Width/cols, targetRect.Height/rows);

			Size cellSize = itemRect.Size;
			// Cells shrink only when there are several; the offsets below still step by the
			// unshrunk cell size.
			if (pieceCount > 1 && gap > 0)
			{
				itemRect = itemRect.Inflate(-gap /2, -gap/2);
			}

			var rowsSeq = Enumerable.Range(0, rows).AsEnumerable();
			var colsSeq = Enumerable.Range(0, cols).AsEnumerable();

			// Right-to-left orders reverse the columns. With exactly two pieces the rows are
			// reversed, so on a portrait sheet the first page takes the lower half.
			bool rightToLeftPageOrder = order == PageOrder.RightToLeftThenDown ||
				order == PageOrder.DownThenRightToLeft;
			if (rightToLeftPageOrder)
			{
				colsSeq = colsSeq.Reverse();
			}
			if (pieceCount == 2)
				rowsSeq = rowsSeq.Reverse();

			// Orders ending in ThenDown go row by row, taking every column in each row; the other
			// orders go column by column.
			var sequence =
				order == PageOrder.LeftToRightThenDown || order == PageOrder.RightToLeftThenDown
					? rowsSeq.SelectMany(_ => colsSeq, (r, c) => new { r, c })
					: colsSeq.SelectMany(_ => rowsSeq, (c, r) => new { r, c });

			return sequence.Select(arg => itemRect
				.Offset(arg.c*cellSize.Width, arg.r*cellSize.Height));
		}

		private static int GetPagesPerSheet(PrintOptions printOptions)
		{
			switch (printOptions.PageScaling)
			{
				case PageScaling.TileAllPages:
					return 2;
				case PageScaling.CustomTiles:
					return printOptions.PagesPerSheet;
				default:
					return 1;
			}
		}

		private static bool IsSameOrientation(Size sz1, Size sz2)
		{
			// A square counts as not wider than tall.
			return sz1.Width > sz1.Height == sz2.Width > sz2.Height;
		}

		private static Size Swap(Size sz)
		{
			return new Size(sz.Height, sz.Width);
		}

		public ITransform GetTransform(PageLayoutItem layout)
		{
			// Odd quarter turns swap width and height, so the fit compares the rotated outline
			// with the target rect.
			Size pageSize = layout.Rotate % 2 == 1 ? Swap(layout.PageSize) : layout.PageSize;
			Rect targetRect = layout.Rect;

			var minimalPageSize = new Size(MinimalPageSizeIn, MinimalPageSizeIn);
			if (targetRect.Width < MinimalPageSizeIn || targetRect.Height < MinimalPageSizeIn)
			{
				targetRect = new Rect(targetRect.Location, minimalPageSize);
			}
			if (pageSize.Width < MinimalPageSizeIn || pageSize.Height < MinimalPageSizeIn)
			{
				pageSize = minimalPageSize;
			}

			float zoom = 1;
			PointF offset;

			if (_printOptions.PageScaling != PageScaling.AsIs)
			{
				// The smaller ratio keeps the whole page inside the rect: an 8.5 by 11 page in a 4
				// by 5 rect at (1, 1) gives min(0.47, 0.45) = 0.45, with the offset at the rect
				// centre (3, 3.5).
				zoom = (float)Math.Min(targetRect.Width / pageSize.Width, targetRect.Height / pageSize.Height);
				if (_printOptions.PageScaling == PageScaling.ReduceTileAllPages)
				{
					zoom = Math.Min(1, zoom);
				}
				offset = (targetRect.Location + new Size(targetRect.Width / 2, targetRect.Height / 2)).ToSystem();
			}
			else
			{
				// AsIs keeps zoom at 1 and anchors the rotated page's top-left corner at the
				// rect's location.
				offset = (targetRect.Location + new Size(pageSize.Width / 2, pageSize.Height / 2)).ToSystem();
			}


			PointF tr;
			ITransform transform;
			// The appended steps run in order: move the unrotated page's centre to the origin,
			// scale, rotate by the quarter turns, then move to the offset.
			using (Matrix m = new Matrix())
			{
				Size fullSize = layout.PageSize;
				tr = new Point(fullSize.Width / 2, layout.PageSize.Height / 2).ToSystem();
				m.Translate(-tr.X, -tr.Y, MatrixOrder.Append);
				m.Scale(zoom, zoom, MatrixOrder.Append);
				m.Rotate(layout.Rotate*90, MatrixOrder.Append);
				m.Translate(offset.X, offset.Y, MatrixOrder.Append);

				transform = new MatrixTransform(m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3], m.Elements[4], m.Elements[5]);
			}

			return transform;
		}

		internal static ITransform Invert(ITransform tr)
		{
			// The transform is sampled at the origin and the two unit points. For an affine
			// transform, their images give the offset and both axis vectors, which rebuild the
			// matrix that is then inverted.
			IEnumerable<Point> pts = new[] {new Point(0, 0), new Point(1, 0), new Point(0, 1)}
				.Select(point => tr.Translate(point));
			var nodes = pts.ToList();

			PointF xAxis, yAxis, origin;
			xAxis = nodes[1].Offset(-nodes[0].X, -nodes[0].Y).ToSystem();
			yAxis = nodes[2].Offset(-nodes[0].X, -nodes[0].Y).ToSystem();
			origin = nodes[0].ToSystem();
			using (var matrix = new Matrix(xAxis.X, xAxis.Y, yAxis.X, yAxis.Y, origin.X, origin.Y))
			{
				matrix.Invert();
				return new MatrixTransform(matrix.Elements[0], matrix.Elements[1],
					matrix.Elements[2],matrix.Elements[3],
					matrix.Elements[4],matrix.Elements[5]);
			}
		}

		/// <summary>
		/// Treats a point as a row vector, which matches the element order of the
		/// System.Drawing.Drawing2D.Matrix values passed in.
		/// </summary>
		internal class MatrixTransform : ITransform
		{
			private readonly double _m11, _m12, _m21, _m22, _dx, _dy;

			public MatrixTransform(double m11, double m12, double m21, double m22, double dx, double dy)
			{
				_m11 = m11;
				_m22 = m22;
				_m21 = m21;
				_m12 = m12;
				_dy = dy;
				_dx = dx;
			}

			public Point Translate(Point p)
			{
				return new Point(p.X * _m11 + p.Y * _m21 + _dx, p.X * _m12 + p.Y * _m22 + _dy);
			}
		}
	}
}
