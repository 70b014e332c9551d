using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Point = GrapeCity.Viewer.Common.Point;
using SysDrawing = System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    /// <summary>
    /// Provides methods for collating source pages onto target pages.
    /// </summary>
    internal class MultipageLayoutStrategy : IPageLayoutStrategy
    {
        /// <summary>
        /// Defines a distance between decomposed pages in inches.
        /// </summary>
        public const double PagesGap = 0.1;
        private const double MinimalPageSizeIn = 0.1;
        private readonly Func<int, PaperInfo> _getPageInfo;
        private readonly PaperInfo _paperInfo;
        private readonly int _pagesPerSheet;
        private Func<int, IEnumerable<PageLayoutItem>> _getLayout;
        private bool _rotateTargetPaper;

        internal void SetAutoRotateTargetPaper(bool rotate)
        {
            this._rotateTargetPaper = rotate;
        }

        /// <summary>
        /// Creates an instance of <see cref="MultipageLayoutStrategy"/>.
        /// </summary>
        /// <param name="pageSetup">A target pageSetup model.</param>
        /// <param name="getPageInfo">A delegate to get a source page information.</param>
        public MultipageLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo)
            : this(pageSetup, getPageInfo, PagesGap)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="MultipageLayoutStrategy"/>.
        /// </summary>
        /// <param name="printOptions">Print options to define multipage options.</param>
        /// <param name="getPageInfo">A delegate to get a source page information.</param>
        /// <param name="paperInfo">A target page information used on output.</param>
        public MultipageLayoutStrategy(PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo)
        {
            _printOptions = printOptions ?? throw new ArgumentNullException(nameof(printOptions));
            _getPageInfo = getPageInfo;
            _pagesPerSheet = GetPagesPerSheet(printOptions);
            _paperInfo = paperInfo;
            // The layout delegate is built on first use and then replaces itself. CreateGetLayout
            // is virtual and calls GetPageSize, so deferring it means overrides run on a fully
            // constructed object. Later calls reuse the built delegate.
            _getLayout = index =>
            {
                _getLayout = CreateGetLayout(PagesGap);
                return _getLayout(index);
            };
        }

        /// <summary>
        /// Creates an instance of <see cref="MultipageLayoutStrategy"/>.
        /// </summary>
        /// <param name="pageSetup">A target pageSetup model.</param>
        /// <param name="getPageInfo">A delegate to get a source page information.</param>
        /// <param name="pagesGap">A gap distance in inches between splitted pages.</param>
        public MultipageLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap)
        {
            if (pageSetup == null)
                throw new ArgumentNullException(nameof(pageSetup));
            if (getPageInfo == null)
                throw new ArgumentNullException(nameof(getPageInfo));
            _printOptions = PrintOptions.CreateDefault().LoadFrom(pageSetup);
            _getPageInfo = getPageInfo;
            _pagesPerSheet = GetPagesPerSheet(_printOptions);
            _paperInfo = new PaperInfo(
                pageSetup.PageSettings.PaperSize.GetSizeIn(),
                pageSetup.PageSettings.PaperOrientation == Orientation.Landscape);
            // Same deferred, self-replacing construction as in the other constructor, with the
            // caller's gap.
            _getLayout = index =>
            {
                _getLayout = CreateGetLayout(pagesGap);
                return _getLayout(index);
            };
        }

        /// <summary>
        /// Returns the index of a target page for the specified source page.
        /// </summary>
        /// <param name="sourcePageIndex">The source page index.</param>
        /// <returns>The index of a target page.</returns>
        public virtual int GetTargetPageIndex(int sourcePageIndex)
        {
            // Integer division groups consecutive source pages onto one sheet. With 4 per sheet,
            // page 5 lands on sheet 1.
            return sourcePageIndex / _pagesPerSheet;
        }

        /// <summary>
        /// Gets a transform for collation mode.
        /// </summary>
        /// <param name="sourcePageIndex">Index of source page.</param>
        /// <returns>Transform for collation mode.</returns>
        public ITransform GetTransform(int sourcePageIndex)
        {
            var target = GetTargetPageIndex(sourcePageIndex);
            // Throws if the source page is not in its sheet's layout.
            var layout = GetPageLayout(target).First(item => item.PageIndex == sourcePageIndex);
            return GetTransform(layout);
        }

        /// <summary>
        /// Returns the full pages count for the specified source page count.
        /// </summary>
        /// <param name="pageCount">The source pages count.</param>
        /// <returns>The full pages count.</returns>
        public virtual int GetFullPageCount(int pageCount)
        {
            // Only completely filled sheets are counted. 10 pages at 4 per sheet gives 2 here,
            // while GetRequiredPageCount gives 3.
            return (int)Math.Floor((double)pageCount / _pagesPerSheet);
        }

        /// <summary>
        /// Returns the required pages count for the specified source page count.
        /// </summary>
        /// <param name="pageCount">The source pages count.</param>
        /// <returns>The required pages count.</returns>
        public virtual int GetRequiredPageCount(int pageCount)
        {
            return (int)Math.Ceiling((double)pageCount / _pagesPerSheet);
        }

        /// <summary>
        /// Gets size of the target page depending on the give source page.
        /// </summary>
        /// <param name="pageIndex">Index of source page.</param>
        /// <returns>Size of the target page in inches.</returns>
        public Size GetPageSize(int pageIndex)
        {
            // The stored paper size is swapped for landscape paper to give the sheet as printed.
            var sz = _paperInfo.IsLandscape ?
                Swap(_paperInfo.SizeIn) :
                _paperInfo.SizeIn;
            switch (_printOptions.PageScaling)
            {
                case PageScaling.None:
                    var sourceSz = _getPageInfo(pageIndex).SizeIn;
                    // With no scaling the sheet takes the source page size, turned to the paper's
                    // orientation when auto-rotate is on.
                    if (_printOptions.AutoRotate && !IsSameOrientation(sz, _getPageInfo(pageIndex).SizeIn))
                        sourceSz = Swap(sourceSz);
                    return sourceSz;
                default:
                    // When target auto-rotation is set, the sheet follows the source page's
                    // orientation.
                    if (!_rotateTargetPaper)
                        return sz;
                    return IsSameOrientation(sz, _getPageInfo(pageIndex).SizeIn) ? sz : Swap(sz);
            }
        }

        /// <summary>
        /// Gets orientation of the target page depending on the give source page.
        /// </summary>
        /// <param name="pageIndex">Index of source page.</param>
        /// <returns>Orientation of the target page.</returns>
        public Orientation GetPageOrientation(int pageIndex)
        {
            var sz = _paperInfo.IsLandscape ?
                Swap(_paperInfo.SizeIn) :
                _paperInfo.SizeIn;
            switch (_printOptions.PageScaling)
            {
                case PageScaling.None:
                    // With no scaling and auto-rotate on, a mismatched page takes the paper
                    // orientation; otherwise the page's own orientation is used.
                    if (_printOptions.AutoRotate && !IsSameOrientation(sz, _getPageInfo(pageIndex).SizeIn))
                        return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
                    return _getPageInfo(pageIndex).IsLandscape ? Orientation.Landscape : Orientation.Portrait;
                default:
                    return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
            }
        }

        /// <summary>
        /// Gets a layout of pages for a given target page.
        /// </summary>
        /// <param name="pageIndex">Index of the target page.</param>
        /// <returns>An enumerable of <see cref="PageLayoutItem"/> structures.</returns>
        public IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex)
        {
            return _getLayout(pageIndex);
        }

        /// <summary>
        /// Creates a delegate that gets a list of source pages given the target page index.
        /// </summary>
        /// <returns>A delegate that gets a list of source pages given the target page index.</returns>
        protected virtual Func<int, IEnumerable<int>> CreateGetPages()
        {
            // The last sheet may list indices beyond the document's page count.
            return i => Enumerable.Range(i * _pagesPerSheet, _pagesPerSheet);
        }

        /// <summary>
        /// Creates a delegate that gets a layout info given the target page index.
        /// </summary>
        /// <param name="pagesGap">A gap distance in inches between splitted pages.</param>
        /// <returns>A delegate that gets a layout info given the target page index.</returns>
        protected virtual Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
        {
            var getPages = CreateGetPages();
            Func<int, IEnumerable<PageLayoutItem>> layoutAction = pageIndex =>
                getPages(pageIndex).Select(i => new PageLayoutItem(i, _getPageInfo(i).SizeIn));
            Func<int, Rect> getTargetPageRect = i =>
            {
                var size = GetPageSize(i);
                // Margins apply only when scaling; unscaled pages start at the sheet corner.
                var margin = _printOptions.PageScaling != PageScaling.None ?
                    _printOptions.Margin : Margin.Empty;
                return new Rect(margin.Left, margin.Top,
                    size.Width - margin.Left - margin.Right,
                    size.Height - margin.Top - margin.Bottom);
            };
            if (_pagesPerSheet != 1)
            {
                // The split is computed once from the first page's target rect, and every sheet
                // reuses the same cells.
                var targetRect = getTargetPageRect(0);
                var targets = SplitPage(targetRect, _pagesPerSheet, _printOptions.PageOrder, pagesGap);
                // When the cells are turned relative to the sheet and auto-rotate is off, every
                // page gets a quarter turn so it runs along the cell.
                if (!IsSameOrientation(targetRect.Size, targets.First().Size) && !_printOptions.AutoRotate)
                    layoutAction = Combine(layoutAction, pages => pages.Select(item => RotateBy270(item)));
                // Pairs source pages with cells in order.
                layoutAction = Combine(layoutAction, pages => pages.ZipEx(targets, (item, rect) => item.SetRect(rect)));
            }
            else
            {
                layoutAction = Combine(layoutAction, (index, layout) =>
                {
                    return layout.Select(item => item.SetRect(getTargetPageRect(index)));
                });
            }
            // With auto-rotate on, each page whose current orientation differs from its cell is
            // turned. When scaling is None, it is compared with the sheet instead.
            if (_printOptions.AutoRotate)
                layoutAction = Combine(layoutAction, pages => pages.Select(item =>
                {
                    var paperSize = _paperInfo.IsLandscape ?
                        Swap(_paperInfo.SizeIn) :
                        _paperInfo.SizeIn;
                    // An odd number of quarter turns swaps width and height.
                    var pageSize = item.Rotate % 2 == 1 ?
                        Swap(item.PageSize) :
                        item.PageSize;
                    var sameOrientation = _printOptions.PageScaling != PageScaling.None ?
                        IsSameOrientation(pageSize, item.Rect.Size) :
                        IsSameOrientation(pageSize, paperSize);
                    return sameOrientation ? item : RotateBy270(item);
                }));
            else
                layoutAction = Combine(layoutAction, (index, pages) => pages.Select(item =>
                    item.RotateBy(GetRotation(_paperInfo.IsLandscape, _getPageInfo(item.PageIndex).IsLandscape))));
            return layoutAction;
        }

        private static int GetRotation(bool isPaperLandscape, bool isPageLandscape)
        {
            // Result is a count of quarter turns, 0 or 1.
            return isPaperLandscape == isPageLandscape ? 0 : 1;
        }

        public static PageLayoutItem RotateBy270(PageLayoutItem item)
        {
            // Three quarter turns, which is 270 degrees.
            return item.RotateBy(3);
        }

        /// <summary>
        /// Chains a step that transforms the layout produced for a sheet index.
        /// </summary>
        private static Func<int, IEnumerable<PageLayoutItem>> Combine(Func<int, IEnumerable<PageLayoutItem>> layout,
            Func<IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
        {
            return i => process(layout(i));
        }

        /// <summary>
        /// Chains a step that also needs the sheet index.
        /// </summary>
        private static Func<int, IEnumerable<PageLayoutItem>> Combine(Func<int, IEnumerable<PageLayoutItem>> layout,
            Func<int, IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
        {
            return i => process(i, layout(i));
        }

        /// <summary>
        /// Splits the printable rectangle into a grid of equal cells, one per source page, in the
        /// order the pages should be printed.
        /// </summary>
        private static IEnumerable<Rect> SplitPage(Rect targetRect, int pieceCount, PageOrder order, double gap)
        {
            var reverse = targetRect.Height > targetRect.Width;
            var splitFactor = new[] { 1, 1 };
            {
                // The pieceCount is always even - to get the number of pieces horizontal and vertical
                int i = reverse ? 1 : 0;
                // Each halving of the count doubles the cells along one axis, starting with the
                // longer side and then alternating. A landscape rect with 8 pieces goes [2,1],
                // [2,2], [4,2], giving 4 columns by 2 rows; a portrait rect with 4 pieces gives
                // [2,2].
                for (int pieces = pieceCount; pieces > 1; pieces /= 2)
                {
                    splitFactor[i] *= 2;
                    i = (i + 1) % 2;
                }
            }
            var itemRect = new Rect(
                targetRect.X, targetRect.Y, targetRect.Width / splitFactor[0], targetRect.Height / splitFactor[1]);
            // Actual gaps between pieces, which is accounted for only in between 
            // the pieces, but does not account for any outside margins
            var cellSize = itemRect.Size;
            // Reduction of each piece Rect as a result of accounting the gaps between them
            if (pieceCount > 1 && gap > 0)
                itemRect = itemRect.Inflate(-gap / 2, -gap / 2);
            var rowSeq = Enumerable.Range(0, splitFactor[1]);
            var colSeq = Enumerable.Range(0, splitFactor[0]);
            if (order == PageOrder.HorizontalReversed || order == PageOrder.VerticalReversed)
                colSeq = colSeq.Reverse();
            // With two pieces the rows run bottom-up. On a landscape rect there is only one row,
            // so this changes nothing there.
            if (pieceCount == 2)
                rowSeq = rowSeq.Reverse();
            var cells =
                order == PageOrder.Horizontal || order == PageOrder.HorizontalReversed ?
                    rowSeq.SelectMany(r => colSeq, (r, c) => new { r, c }) :
                    colSeq.SelectMany(c => rowSeq, (c, r) => new { r, c });
            // Offsets step by the unshrunk cell size, so the gaps stay inside each cell and the
            // cells still tile the whole rect.
            return cells.Select(arg => itemRect.Offset(arg.c * cellSize.Width, arg.r * cellSize.Height));
        }

        /// <summary>
        /// Booklet always places 2 pages per sheet; scaling modes other than multiple pages place
        /// 1.
        /// </summary>
        private static int GetPagesPerSheet(PrintOptions printOptions)
        {
            switch (printOptions.PageScaling)
            {
                case PageScaling.Booklet:
                    return 2;
                case PageScaling.MultiplePages:
                    return printOptions.PagesPerSheet;
            }
            return 1;
        }

        private readonly PrintOptions _printOptions;

        private static bool IsSameOrientation(Size sz1, Size sz2)
        {
            // A square size counts as portrait, because Width > Height is false.
            return (sz1.Width > sz1.Height) == (sz2.Width > sz2.Height);
        }
        
        private static Size Swap(Size sz)
        {
            return new Size(sz.Height, sz.Width);
        }

        /// <summary>
        /// Gets transform from source to target.
        /// </summary>
        /// <param name="layout">Target object info.</param>
        /// <returns>An instance of source to target <see cref="ITransform"/>.</returns>
        public ITransform GetTransform(PageLayoutItem layout)
        {
            // The fit uses the rotated page's extent, since the matrix rotates after scaling.
            var sz = layout.Rotate % 2 == 1 ?
                Swap(layout.PageSize) :
                layout.PageSize;
            var target = layout.Rect;
            var minSize = new Size(MinimalPageSizeIn, MinimalPageSizeIn);
            // Sizes are clamped to 0.1 in so the scale ratio never divides by zero or collapses to
            // zero.
            if (target.Width < MinimalPageSizeIn ||
                target.Height < MinimalPageSizeIn)
                target = new Rect(target.Location, minSize);
            if (sz.Width < MinimalPageSizeIn ||
                sz.Height < MinimalPageSizeIn)
                sz = minSize;
            var scale = 1d;
            SysDrawing.PointF offset;
            if (_printOptions.PageScaling != PageScaling.None)
            {
                // Fits the whole page inside the cell while keeping its aspect. An 8.5 x 11 page
                // in a 4 x 5 cell gives min(0.47, 0.4545) = 0.4545. ShrinkToPrintableArea then
                // caps this at 1 so pages are never enlarged.
                scale = Math.Min(target.Width / sz.Width, target.Height / sz.Height);
                if (_printOptions.PageScaling == PageScaling.ShrinkToPrintableArea)
                    scale = Math.Min(1, scale);
                offset = (target.Location + new Size(target.Width / 2, target.Height / 2)).ToSystem();
            }
            else
            {
                // Unscaled pages keep their own size, so the centre sits half the page size from
                // the target origin rather than at the cell centre.
                offset = (target.Location + new Size(sz.Width / 2, sz.Height / 2)).ToSystem();
            }
            // Append order moves the page centre to the origin, then scales, then rotates by
            // quarter turns about that centre, and finally moves it to the placement point.
            using (var matrix = new Matrix())
            {
                var point = new GrapeCity.Viewer.Common.Point(layout.PageSize.Width / 2, layout.PageSize.Height / 2).ToSystem();
                matrix.Translate(-point.X, -point.Y, MatrixOrder.Append);
                matrix.Scale((float)scale, (float)scale, MatrixOrder.Append);
                matrix.Rotate(layout.Rotate * 90, MatrixOrder.Append);
                matrix.Translate(offset.X, offset.Y, MatrixOrder.Append);
                return new MatrixTransform(
                    matrix.Elements[0], matrix.Elements[1], matrix.Elements[2],
                    matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
            }
        }

        /// <summary>
        /// Recovers the affine matrix by mapping (0,0), (1,0) and (0,1). The images of the unit
        /// points minus the image of the origin give the two matrix rows, and the origin's image
        /// gives the translation.
        /// </summary>
        internal static ITransform Invert(ITransform tr)
        {
            var points = new GrapeCity.Viewer.Common.Point[]
                {
                    new GrapeCity.Viewer.Common.Point(0, 0), new GrapeCity.Viewer.Common.Point(1, 0), new GrapeCity.Viewer.Common.Point(0, 1),
                }
                .Select(point => tr.Translate(point)).ToList();
            var p1 = points[1].Offset(-points[0].X, -points[0].Y).ToSystem();
            var p2 = points[2].Offset(-points[0].X, -points[0].Y).ToSystem();
            var p0 = points[0].ToSystem();
            using (var matrix = new Matrix(p1.X, p1.Y, p2.X, p2.Y, p0.X, p0.Y))
            {
                matrix.Invert();
                return new MatrixTransform(
                    matrix.Elements[0], matrix.Elements[1], matrix.Elements[2],
                    matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
            }
        }

        // Source to target
        internal class MatrixTransform : ITransform
        {
            private readonly double _m11;
            private readonly double _m12;
            private readonly double _m21;
            private readonly double _m22;
            private readonly double _dx;
            private readonly double _dy;

            // System.Drawing.Drawing2D.Matrix uses Left-to-Right multiplication.
            // https://stackoverflow.com/a/2504013
            public MatrixTransform(double m11, double m12, double m21, double m22, double dx, double dy)
            {
                this._m11 = m11;
                this._m22 = m22;
                this._m21 = m21;
                this._m12 = m12;
                this._dy = dy;
                this._dx = dx;
            }

            /// <summary>
            /// Row-vector convention, matching System.Drawing: x' = x*m11 + y*m21 + dx.
            /// </summary>
            public Point Translate(Point p)
            {
                return new Point(
                    p.X * _m11 + p.Y * _m21 + _dx,
                    p.X * _m12 + p.Y * _m22 + _dy);
            }
        }
    }
}
