using GrapeCity.QuaveRen.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Maps source report pages onto printed sheets. Each sheet holds _pagesPerSheet consecutive
	/// source pages, so source page 5 at 4 per sheet lands on sheet 1.
	/// </summary>
	internal class MultiPageLayout : IPageLayoutMapper
	{
		/// <summary>
		/// Gets the minimal gap between pages in inches.
		/// </summary>
		public const double PagesGap = 0.1;

		/// <summary>
		/// Gets the minimal size of a page in inches.
		/// </summary>
		private const double MinimalPageSizeIn = 0.1;

		/// <summary>
		/// Provides access to the function to get the source page information.
		/// </summary>
		private readonly Func<int, PaperInfo> _getPageInfo;

		/// <summary>
		/// Provides access to info about physical paper size.
		/// </summary>
		private readonly PaperInfo _paperInfo;

		/// <summary>
		/// Gets count of logical pages per one physical page.
		/// </summary>
		private readonly int _pagesPerSheet;

		/// <summary>
		/// Provides access to the function to get the pages arrangement of a group.
		/// </summary>
		private Func<int, IEnumerable<PageLayoutItem>> _getLayout;

		/// <summary>
		/// If it is true, target paper should rotate to match shape of the page.
		/// </summary>
		private bool _rotateTargetPaper;

		/// <summary>
		/// Printing options that are used during printing process to define layout.
		/// </summary>
		private readonly PrintOptions _printOptions;

		/// <summary>
		/// Sets AutoRotate page setting.
		/// </summary>
		/// <param name="rotate">Value of AutoRotate setting.</param>
		internal void SetAutoRotateTargetPaper(bool rotate)
		{
			_rotateTargetPaper = rotate;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiPageLayout" />
		/// according the given parameters.
		/// </summary>
		/// <param name="pageSetup">A setting of printing.</param>
		/// <param name="getPageInfo">A function to get the source page information.</param>
		public MultiPageLayout(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo)
            : this(pageSetup, getPageInfo, PagesGap)
        {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiPageLayout"/>
		/// according the given parameters.
		/// </summary>
		/// <param name="printOptions">Printing options.</param>
		/// <param name="paperInfo">Printing paper preferable orientation.</param>
		/// <param name="getPageInfo">A function to get the source page information.</param>
		public MultiPageLayout(
			PrintOptions printOptions,
			PaperInfo paperInfo,
			Func<int, PaperInfo> getPageInfo)
		{
			if (printOptions == null)
			{
				throw new ArgumentNullException(nameof(printOptions));
			}

			_printOptions = printOptions;
			_getPageInfo = getPageInfo;
			_pagesPerSheet = GetPagesPerSheet(printOptions);
			_paperInfo = paperInfo;
			// Deferred so CreateGetLayout, which is virtual and calls virtual CreateGetPages, runs
			// only after every constructor, including a derived one, has finished. On the first
			// call the field replaces itself with the built function, so the layout is built once.
			_getLayout = i =>
			{
				_getLayout = CreateGetLayout(PagesGap);
				return _getLayout(i);
			};
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiPageLayout" />
		/// according the given parameters.
		/// </summary>
		/// <param name="pageSetup">The setting of printing.</param>
		/// <param name="getPageInfo">A function to get the source page information.</param>
		/// <param name="pagesGap">A minimal gap between two layouts on a page.</param>
		public MultiPageLayout(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap)
		{
			if (pageSetup == null)
			{
				throw new ArgumentNullException(nameof(pageSetup));
			}

			if (getPageInfo == null)
			{
				throw new ArgumentNullException(nameof(getPageInfo));
			}

			_printOptions = PrintSettingsMapper.LoadFrom(PrintOptions.CreateDefault(), pageSetup);
			_getPageInfo = getPageInfo;
			_pagesPerSheet = GetPagesPerSheet(_printOptions);
			_paperInfo = new PaperInfo(pageSetup.PageSettings.PaperSize.GetSizeIn(),
				pageSetup.PageSettings.PaperOrientation == Orientation.Landscape);

			// Same deferred build as in the other constructor, capturing the caller's gap.
			_getLayout = i =>
			{
				_getLayout = CreateGetLayout(pagesGap);
				return _getLayout(i);
			};
		}

		/// <summary>
		/// Gets associated index of target page according strategy.
		/// </summary>
		/// <param name="sourcePageIndex">Index of source page.</param>
		/// <returns>Index target page containing the <paramref name="sourcePageIndex"/>.</returns>
		public virtual int GetTargetPageIndex(int sourcePageIndex)
		{
			// Integer division: with 4 pages per sheet, source pages 0 to 3 go to sheet 0 and 4 to
			// 7 to sheet 1.
			return sourcePageIndex / _pagesPerSheet;
		}

		/// <summary>
		/// Gets the transformation of the specified source page to the target site.
		/// </summary>
		/// <param name="sourcePageIndex">Index of the source page.</param>
		/// <returns>The transformation of the specified source page to the target page.</returns>
		public IPointTranslator GetTransform(int sourcePageIndex)
		{
			var targetPageIndex = GetTargetPageIndex(sourcePageIndex);
			// First throws if the sheet's layout holds no item for this source page.
			var layout = GetPageLayout(targetPageIndex).First(item => item.PageIndex == sourcePageIndex);
			return GetTransform(layout);
		}

		/// <summary>
		/// Gets count of required pages to process.
		/// Count shows pages that can be filled completely only.
		/// The rest pages will be processed with <see cref="GetRequiredPageCount"/>.
		/// </summary>
		/// <param name="pageCount">Number of source pages.</param>
		/// <returns>
		/// Count of required pages with fullfilled <see cref="PrintOptions.PagesPerSheet"/> pages.
		/// </returns>
		public virtual int GetFullPageCount(int pageCount)
		{
			// Floor counts only completely filled sheets: 10 pages at 4 per sheet gives 2.
			return (int)Math.Floor((double)pageCount / _pagesPerSheet);
		}

		/// <summary>
		/// Gets count of pages required to process.
		/// </summary>
		/// <param name="pageCount">Number of source pages.</param>
		/// <returns>
		/// Count of required pages.
		/// </returns>
		public virtual int GetRequiredPageCount(int pageCount)
		{
			// Ceiling also counts a partly filled last sheet: 10 pages at 4 per sheet gives 3.
			return (int)Math.Ceiling((double)pageCount / _pagesPerSheet);
		}

		/// <summary>
		/// Gets the expected size of printing <paramref name="pageIndex"/> page.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns>
		/// The expected size of printing page.
		/// </returns>
		public Size GetPageSize(int pageIndex)
		{
			// The stored paper size is swapped when the landscape flag is set, so 8.5 by 11 with
			// landscape becomes 11 by 8.5.
			var paperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
			switch (_printOptions.PageScaling)
			{
				// With default scaling the printed page takes the source page's size, turned to
				// the paper's orientation only when AutoRotate is on.
				case PageScaling.Default:
				{
					var targetSize = _getPageInfo(pageIndex).SizeIn;
					if (_printOptions.AutoRotate && !IsSameOrientation(paperSize, targetSize))
					{
						targetSize = Swap(targetSize);
					}

					return targetSize;
				}
				// Every other scaling prints on the paper size, turned to the source page's shape
				// only when SetAutoRotateTargetPaper was given true.
				default:
				{
					var targetSize = paperSize;
					if (_rotateTargetPaper && !IsSameOrientation(targetSize, _getPageInfo(pageIndex).SizeIn))
					{
						targetSize = Swap(targetSize);
					}

					return targetSize;
				}
			}
		}

		/// <summary>
		/// Gets the expected orientation of printing <paramref name="pageIndex"/> page.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns>
		/// The expected orientation of the page.
		/// </returns>
		public Orientation GetPageOrientation(int pageIndex)
		{
			var paperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
			switch (_printOptions.PageScaling)
			{
				case PageScaling.Default:
				{
					if (_printOptions.AutoRotate && !IsSameOrientation(paperSize, _getPageInfo(pageIndex).SizeIn))
					{
						// An auto-rotated page reports the paper's orientation, matching the swap
						// in GetPageSize.
						return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
					}

					return _getPageInfo(pageIndex).IsLandscape ? Orientation.Landscape : Orientation.Portrait;
				}
				default:
				{
					return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
				}
			}
		}

		/// <summary>
		/// Gets the pages arrangement of the spread with the specified <paramref name="pageIndex" />.
		/// </summary>
		/// <param name="pageIndex">Index of the spread.</param>
		/// <returns>The pages arrangement of the spread with the specified <paramref name="pageIndex" />.</returns>
		public IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex)
		{
			return _getLayout(pageIndex);
		}

		/// <summary>
		/// Create a function providing index of pageto put to the specified item.
		/// </summary>
		protected virtual Func<int, IEnumerable<int>> CreateGetPages()
		{
			// Sheet i takes a fixed run of indexes: at 4 per sheet, sheet 2 takes pages 8 to 11.
			return i => Enumerable.Range(i * _pagesPerSheet, _pagesPerSheet);
		}

		/// <summary>
		/// Create a function providing layout array by the specified group index.
		/// </summary>
		/// <param name="pagesGap">A minimal gap between two layouts on a page.</param>
		protected virtual Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
		{
			var getPages = CreateGetPages();

			Func<int, IEnumerable<PageLayoutItem>> result = pageIndex =>
				getPages(pageIndex).Select(i => new PageLayoutItem(i, _getPageInfo(i).SizeIn));
			// Margins are applied only with default scaling; other scalings use the whole paper.
			// An 8.5 by 11 sheet with 0.5 margins gives the rect (0.5, 0.5, 7.5, 10).
			Func<int, Rect> getTargetPageRect = i =>
			{
				var paperSize = GetPageSize(i);
				var printableArea = _printOptions.PageScaling == PageScaling.Default
					? _printOptions.Margin
					: Margin.Empty;
				return new Rect(
					printableArea.Left,
					printableArea.Top,
					paperSize.Width - printableArea.Left - printableArea.Right,
					paperSize.Height - printableArea.Top - printableArea.Bottom);
			};

			if (_pagesPerSheet != 1)
			{
				// The grid is computed once from sheet 0 and reused for every sheet.
				var targetPageRect = getTargetPageRect(0);
				var targets = SplitPage(
					targetPageRect,
					_pagesPerSheet,
					_printOptions.PageOrder,
					pagesGap);

				// Two pages on a portrait 8.5 by 10 area give 8.5 by 5 cells, which are landscape.
				// Without AutoRotate each page is turned a quarter turn so its shape fits the
				// cell.
				if (!IsSameOrientation(targetPageRect.Size, targets.First().Size) && !_printOptions.AutoRotate)
				{
					result = Combine(result, pages => pages.Select(item => RotateBy270(item)));
				}

				// Pages and cells are paired in sequence order, so the cell order from SplitPage
				// decides where each page goes.
				result = Combine(result, pages => pages.ZipEx(targets, (item, rect) => item.SetRect(rect)));
			}
			else
			{
				// With one page per sheet the sheet index equals the source page index, so
				// GetPageSize reads the right page's size.
				result = Combine(result, (index, pages) => pages.Select(item => item.SetRect(getTargetPageRect(index))));
			}

			// Runs after the rects are set because the non-default branch compares against
			// item.Rect. An odd Rotate means quarter turns already applied, so width and height
			// are swapped before comparing.
			if (_printOptions.AutoRotate)
			{
				result = Combine(result, pages => pages.Select(item =>
				{
					var paperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
					var pageSize = (item.Rotate % 2) == 1 ? Swap(item.PageSize) : item.PageSize;
					var isSameOrientation = _printOptions.PageScaling != PageScaling.Default
						? IsSameOrientation(pageSize, item.Rect.Size)
						: IsSameOrientation(pageSize, paperSize);
					return isSameOrientation ? item : RotateBy270(item);
				}));
			}
			else
			{
				// Without AutoRotate a page turns one quarter when the paper and page orientations
				// differ.
				result = Combine(result, (index, pages) => pages.Select(item =>
				{
					var rotation = GetRotation(_paperInfo.IsLandscape,
						_getPageInfo(item.PageIndex).IsLandscape);
					return item.RotateBy(rotation);
				}));
			}

			return result;
		}

		private static int GetRotation(bool isPaperLandscape, bool isPageLandscape)
		{
			return isPaperLandscape != isPageLandscape ? 1 : 0;
		}

		/// <summary>
		/// Sets layout rotation to 270 degrees.
		/// </summary>
		/// <param name="item">layout item to rotate.</param>
		/// <returns>Passed layout item rotated.</returns>
		public static PageLayoutItem RotateBy270(PageLayoutItem item)
		{
			// Rotate counts quarter turns (times 90 degrees in GetTransform), so 3 means 270
			// degrees.
			return item.RotateBy(3);
		}

		/// <summary>
		/// Create a combination of two layout funcs: <paramref name="layout"/> and <paramref name="process"/>.
		/// Final result will compute input functions sequentally that means that first result of <paramref name="layout"/> calls
		/// as an input for <paramref name="process"/> function.
		/// </summary>
		/// <param name="layout">Current pages layout.</param>
		/// <param name="process">A function to apply to the result of <paramref name="layout"/>.</param>
		private static Func<int, IEnumerable<PageLayoutItem>> Combine(
			Func<int, IEnumerable<PageLayoutItem>> layout,
			Func<IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
		{
			return i => process(layout(i));
		}

		/// <summary>
		/// Create a combination of two layout funcs: <paramref name="layout"/> and <paramref name="process"/>.
		/// Final result will compute input functions sequentally that means that first result of <paramref name="layout"/> calls
		/// as an input for <paramref name="process"/> function.
		/// </summary>
		/// <param name="layout">Current pages layout.</param>
		/// <param name="process">A function to apply to the result of <paramref name="layout"/>.</param>
		private static Func<int, IEnumerable<PageLayoutItem>> Combine(
			Func<int, IEnumerable<PageLayoutItem>> layout,
			Func<int, IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
		{
			return i => process(i, layout(i));
		}

		/// <summary>
		/// Split target page to a few target site according the specified configuration.
		/// </summary>
		/// <param name="targetRect">The target page.</param>
		/// <param name="pieceCount">Count of target sites that store a source page.</param>
		/// <param name="order">The order of target sites.</param>
		/// <param name="gap">A minimal gap between two layouts on a page.</param>
		/// <returns>The sequence of target sites.</returns>
		private static IEnumerable<Rect> SplitPage(
			Rect targetRect,
			int pieceCount,
			PageOrder order,
			double gap)
		{
			// A square area counts as landscape here, so its columns double first.
			var isPortrait = targetRect.Height > targetRect.Width;
			var cells = new[] { 1, 1 };
			var cellIndex = isPortrait ? 1 : 0;
			// The count is halved each step and the doubling alternates axes, starting with the
			// longer one. In portrait, 2 gives 1 column by 2 rows, 4 gives 2 by 2 and 8 gives 2 by
			// 4.
			for (var size = pieceCount; size > 1; size /= 2)
			{
				cells[cellIndex] *= 2;
				cellIndex = (cellIndex + 1) % cells.Length;
			}

			var itemRect = new Rect(
				targetRect.X,
				targetRect.Y,
				targetRect.Width / cells[0],
				targetRect.Height / cells[1]);

			var cellSize = itemRect.Size;
			// Each cell is inset by half the gap, so neighbours end up one gap apart. The offsets
			// below still step by the full cell size kept in cellSize.
			if (pieceCount > 1 && gap > 0)
			{
				itemRect = itemRect.Inflate(-gap / 2, -gap / 2);
			}

			var rowSeq = Enumerable.Range(0, cells[1]);
			var colSeq = Enumerable.Range(0, cells[0]);
			// The reverse orders flip only the column sequence.
			if (order == PageOrder.HorizontalReverse || order == PageOrder.VerticalReverse)
			{
				colSeq = colSeq.Reverse();
			}

			// With two pages per sheet the rows run bottom to top, so the first page lands in the
			// lower cell.
			if (pieceCount == 2)
			{
				rowSeq = rowSeq.Reverse();
			}

			IEnumerable<CellPosition<int, int>> seq;
			// Horizontal orders fill row by row; vertical orders fill column by column.
			if (order == PageOrder.Horizontal || order == PageOrder.HorizontalReverse)
			{
				seq = rowSeq.SelectMany(_ => colSeq, (r, c) => new CellPosition<int, int>(r, c));
			}
			else
			{
				seq = colSeq.SelectMany(_ => rowSeq, (c, r) => new CellPosition<int, int>(r, c));
			}

			return seq.Select(arg => itemRect.Offset(arg.C * cellSize.Width, arg.R * cellSize.Height));
		}

		/// <summary>
		/// Gets a value indicating the number of pages per physical sheet.
		/// </summary>
		/// <param name="printOptions">The config that define the number of pages to fit a physical sheet.</param>
		/// <returns>The number of pages per physical sheet.</returns>
		private static int GetPagesPerSheet(PrintOptions printOptions)
		{
			// Booklet always puts 2 pages on a sheet, MultiplePages uses the configured count, and
			// every other scaling puts 1.
			switch (printOptions.PageScaling)
			{
				case PageScaling.Booklet:
					return 2;
				case PageScaling.MultiplePages:
					return printOptions.PagesPerSheet;
			}

			return 1;
		}

		/// <summary>
		/// A square size counts as portrait because only Width &gt; Height marks landscape.
		/// </summary>
		private static bool IsSameOrientation(Size sz1, Size sz2) => (sz1.Width > sz1.Height) == (sz2.Width > sz2.Height);
		private static Size Swap(Size sz) => new Size(sz.Height, sz.Width);

		/// <summary>
		/// Gets a transform to place source page on the target paper.
		/// </summary>
		/// <param name="layout">Layout item containing the target paper size, source page size and its rotation.</param>
		/// <returns>Transform to place the source layout on the target paper.</returns>
		public IPointTranslator GetTransform(PageLayoutItem layout)
		{
			// outerSize is the page's footprint after rotation; an odd number of quarter turns
			// swaps its sides.
			var outerSize = layout.PageSize;
			if ((layout.Rotate % 2) == 1)
			{
				outerSize = Swap(layout.PageSize);
			}

			var rect = layout.Rect;
			var sz = new Size(0.1, 0.1);
			// Sizes under 0.1 are raised to 0.1 so the scale divisions below never divide by zero.
			if (rect.Width < 0.1 || rect.Height < 0.1)
			{
				rect = new Rect(rect.Location, sz);
			}

			if (outerSize.Width < 0.1 || outerSize.Height < 0.1)
			{
				outerSize = sz;
			}

			var scaleX = 1.0f;
			System.Drawing.PointF center;
			if (_printOptions.PageScaling != PageScaling.Default)
			{
				// Uniform fit into the cell: an 11 by 8.5 footprint in a 7.4 by 4.9 cell gives
				// min(0.673, 0.576) = 0.576. ShrinkToPage caps this at 1, so it never enlarges.
				scaleX = (float)Math.Min(rect.Width / outerSize.Width, rect.Height / outerSize.Height);
				if (_printOptions.PageScaling == PageScaling.ShrinkToPage)
				{
					scaleX = Math.Min(1, scaleX);
				}

				center = (rect.Location + new Size(rect.Width / 2, rect.Height / 2)).ToSystem();
			}
			else
			{
				// Default scaling keeps scale 1 and puts the footprint's top-left corner at the
				// rect's location.
				center = (rect.Location + new Size(outerSize.Width / 2, outerSize.Height / 2))
					.ToSystem();
			}

			using (var m = new Matrix())
			{
				var pageCenter = new Point(layout.PageSize.Width / 2, layout.PageSize.Height / 2).ToSystem();
				// Order matters: the page center moves to the origin, then it is scaled and
				// rotated about that point, then moved to the cell center. Any rotation therefore
				// stays centered.
				m.Translate(-pageCenter.X, -pageCenter.Y, MatrixOrder.Append);
				m.Scale(scaleX, scaleX, MatrixOrder.Append);
				m.Rotate(layout.Rotate * 90, MatrixOrder.Append);
				m.Translate(center.X, center.Y, MatrixOrder.Append);
				return new MatrixTransform(
					m.Elements[0],
					m.Elements[1],
					m.Elements[2],
					m.Elements[3],
					m.Elements[4],
					m.Elements[5]);
			}
		}

		/// <summary>
		/// Gets an invert variant of specified transform.
		/// </summary>
		/// <param name="tr">The transform to invert.</param>
		/// <returns>Invert transformation.</returns>
		internal static IPointTranslator Invert(IPointTranslator tr)
		{
			// Images of the origin and the two unit vectors recover the affine transform. The
			// origin gives the translation; the other two, less the origin, give the linear part.
			var points = new[]
			{
				new Point(0, 0),
				new Point(1, 0),
				new Point(0, 1),
			}.Select(point => tr.Translate(point)).ToList();

			var p1 = points[1].Offset(-points[0].X, -points[0].Y).ToSystem();
			var p2 = points[2].Offset(-points[0].X, -points[0].Y).ToSystem();
			var p0 = points[0].ToSystem();

			using (var m = new Matrix(p1.X, p1.Y, p2.X, p2.Y, p0.X, p0.Y))
			{
				m.Invert();
				return new MatrixTransform(
					m.Elements[0],
					m.Elements[1],
					m.Elements[2],
					m.Elements[3],
					m.Elements[4],
					m.Elements[5]);
			}
		}

		/// <summary>
		/// Provides infrastructure to compute transformation of page layout.
		/// </summary>
		internal class MatrixTransform : IPointTranslator
		{
			/// <summary>
			/// Element (1,1) of this matrix.
			/// </summary>
			private readonly double _m11;

			/// <summary>
			/// Element (1,2) of this matrix.
			/// </summary>
			private readonly double _m12;

			/// <summary>
			/// Element (2,1) of this matrix.
			/// </summary>
			private readonly double _m21;

			/// <summary>
			/// Element (2,2) of this matrix.
			/// </summary>
			private readonly double _m22;

			/// <summary>
			/// The horizontal translation value of this matrix.
			/// </summary>
			private readonly double _dx;

			/// <summary>
			/// The vertical translation value of this matrix.
			/// </summary>
			private readonly double _dy;

			/// <summary>
			/// Initializes a new instance of the <see cref="MatrixTransform"/> class that represents
			/// the geometric transform.
			/// </summary>
			/// <param name="m11">The matrix element to place on the first row and first column.</param>
			/// <param name="m12">The matrix element to place on the first row and second column.</param>
			/// <param name="m21">The matrix element to place on the second row and first column.</param>
			/// <param name="m22">The matrix element to place on the second row and second column.</param>
			/// <param name="dx">The value of translation in the x-axis direction.</param>
			/// <param name="dy">The value of translation in the y-axis direction.</param>
			public MatrixTransform(double m11, double m12, double m21, double m22, double dx, double dy)
			{
				_m11 = m11;
				_m22 = m22;
				_m21 = m21;
				_m12 = m12;
				_dy = dy;
				_dx = dx;
			}

			/// <summary>
			/// Gets the translated point under this transform.
			/// </summary>
			/// <param name="p">A point to translate under this transform.</param>
			/// <returns>A point that represents the translated.</returns>
			public Point Translate(Point p)
			{
				// Row-vector form, the same as System.Drawing.Drawing2D.Matrix: x' = x*m11 + y*m21
				// + dx and y' = x*m12 + y*m22 + dy.
				return new Point(p.X * _m11 + p.Y * _m21 + _dx, p.X * _m12 + p.Y * _m22 + _dy);
			}
		}
	}
}
