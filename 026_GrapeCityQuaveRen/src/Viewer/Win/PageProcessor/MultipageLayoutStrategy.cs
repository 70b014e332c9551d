/*
 * Places source pages onto printed sheets. It maps each page index to a sheet, builds a per-sheet
 * list of page placements with rotations, and turns each placement into an affine transform. The
 * sheet size and orientation come from the print options, the paper and the page sizes. The layout
 * function is assembled on the first GetPageLayout call by chaining small steps with Combine, then
 * cached in _getLayout. GetTransform(int) relies on that cached layout containing the requested
 * source page.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
  using Margin = GrapeCity.QuaveRen.Extensibility.Printing.Margin;
  internal class MultipageLayoutStrategy : IPageLayoutStrategy
  {
    /// <summary>
    /// Each cell is shrunk by half of this on every side, so neighbouring placed pages end up this
    /// far apart.
    /// </summary>
    public const double PagesGap = 0.1;
    /// <summary>
    /// Lower bound for both the target rectangle and the page size in GetTransform, which keeps the
    /// fit-scale divisions away from zero.
    /// </summary>
    private const double MinimalPageSizeIn = 0.1;
    private readonly Func<int, PaperInfo> _getPageInfo;
    private readonly PaperInfo _paperInfo;
    private readonly int _pagesPerSheet;
    /// <summary>
    /// Starts as a lambda that replaces itself with the built layout chain on first use. In the
    /// multi-page case the sheet rectangle is therefore computed once and reused for all later
    /// sheets.
    /// </summary>
    private Func<int, IEnumerable<PageLayoutItem>> _getLayout;
    private bool _rotateTargetPaper;
    private readonly PrintOptions _printOptions;

    /// <summary>
    /// Read only by GetPageSize for scaling modes other than None; in the multi-page case it
    /// affects the layout only if set before the first layout request.
    /// </summary>
    internal void SetAutoRotateTargetPaper(bool rotate)
    {
      _rotateTargetPaper = rotate;
    }

    public MultipageLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo)
      : this(pageSetup, getPageInfo, PagesGap)
    {
    }

    public MultipageLayoutStrategy(PrintOptions printOptions, PaperInfo paperInfo, Func<int, PaperInfo> getPageInfo)
    {
      if (printOptions == null)
        throw new ArgumentNullException("printOptions");
      _printOptions = printOptions;
      _getPageInfo = getPageInfo;
      _pagesPerSheet = GetPagesPerSheet(printOptions);
      _paperInfo = paperInfo;
      // Deferred so that CreateGetLayout, which subclasses may override, runs after construction
      // has finished.
      _getLayout = i =>
      {
        _getLayout = CreateGetLayout(PagesGap);
        return _getLayout(i);
      };
    }

    public MultipageLayoutStrategy(PageSetupModel pageSetup, Func<int, PaperInfo> getPageInfo, double pagesGap)
    {
      if (pageSetup == null)
        throw new ArgumentNullException("pageSetup");
      if (getPageInfo == null)
        throw new ArgumentNullException("getPageInfo");

      // Default options overlaid with the page setup, so the scaling mode and pages per sheet
      // follow that setup.
      _printOptions = PrintOptions.CreateDefault().LoadFrom(pageSetup);
      _getPageInfo = getPageInfo;
      _pagesPerSheet = GetPagesPerSheet(_printOptions);
      // Landscape is taken from the setup's paper orientation, not from the paper's width and
      // height.
      _paperInfo = new PaperInfo(pageSetup.PageSettings.PaperSize.GetSizeIn(),
        pageSetup.PageSettings.PaperOrientation == Orientation.Landscape);
      _getLayout = i =>
      {
        _getLayout = CreateGetLayout(pagesGap);
        return _getLayout(i);
      };
    }

    public virtual int GetTargetPageIndex(int sourcePageIndex)
    {
      // Integer division: with 4 pages per sheet, source page 5 lands on sheet 1.
      return sourcePageIndex/_pagesPerSheet;
    }

    public ITransform GetTransform(int sourcePageIndex)
    {
      var pageIndex = GetTargetPageIndex(sourcePageIndex);
      // First throws if no placement on the computed sheet carries this source index.
      var layout = GetPageLayout(pageIndex).First(item => item.PageIndex == sourcePageIndex);

      return GetTransform(layout);
    }

    public virtual int GetFullPageCount(int pageCount)
    {
      // Counts only completely filled sheets: 7 pages at 4 per sheet gives 1.
      return (int) Math.Floor((double) pageCount/_pagesPerSheet);
    }

    public virtual int GetRequiredPageCount(int pageCount)
    {
      // Counts sheets needed for every page: 7 pages at 4 per sheet gives 2.
      return (int) Math.Ceiling((double) pageCount/_pagesPerSheet);
    }

    public Size GetPageSize(int pageIndex)
    {
      // A landscape flag exchanges width and height before any comparison, so later orientation
      // checks see the paper as printed.
      var paperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
      Size resultSize;
      switch (_printOptions.PageScaling)
      {
        // Without scaling, the sheet takes the source page's own size. AutoRotate turns it to
        // match the paper when their orientations differ.
        case PageScaling.None:
          resultSize = _getPageInfo(pageIndex).SizeIn;
          if (_printOptions.AutoRotate && !IsSameOrientation(paperSize, _getPageInfo(pageIndex).SizeIn))
          {
            resultSize = Swap(resultSize);
          }
          break;
        // Any scaling mode prints on the paper size. It is turned to the page's orientation only
        // after SetAutoRotateTargetPaper(true).
        default:
          resultSize = paperSize;
          if (_rotateTargetPaper && !IsSameOrientation(resultSize, _getPageInfo(pageIndex).SizeIn))
          {
            resultSize = Swap(resultSize);
          }
          break;
      }
      return resultSize;
    }

    public Orientation GetPageOrientation(int pageIndex)
    {
      var paperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
      switch (_printOptions.PageScaling)
      {
        case PageScaling.None:
          // With AutoRotate and a mismatch the sheet follows the paper's flag; otherwise it
          // follows the page's own flag.
          if (_printOptions.AutoRotate && !IsSameOrientation(paperSize, _getPageInfo(pageIndex).SizeIn))
            return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
          else
            return _getPageInfo(pageIndex).IsLandscape ? Orientation.Landscape : Orientation.Portrait;
        default:
          return _paperInfo.IsLandscape ? Orientation.Landscape : Orientation.Portrait;
      }
    }

    public IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex)
    {
      return _getLayout(pageIndex);
    }

    protected virtual Func<int, IEnumerable<int>> CreateGetPages()
    {
      // Consecutive source indexes: sheet 2 at 4 per sheet yields pages 8 to 11.
      return i => Enumerable.Range(i*_pagesPerSheet, _pagesPerSheet);
    }

    protected virtual Func<int, IEnumerable<PageLayoutItem>> CreateGetLayout(double pagesGap)
    {
      var getPages = CreateGetPages();
      var getLayout = new Func<int, IEnumerable<PageLayoutItem>>(pageIndex
        => getPages(pageIndex).Select(i => new PageLayoutItem(i, _getPageInfo(i).SizeIn)));
      // Printable area of a sheet: its size minus the margins, with margins ignored when there is
      // no scaling.
      var getTargetPageRect = new Func<int, Rect>(i =>
      {
        var pageSize = GetPageSize(i);
        var margin = _printOptions.PageScaling == PageScaling.None ? Margin.Empty : _printOptions.Margin;
        return new Rect(margin.Left, margin.Top, pageSize.Width - margin.Left - margin.Right,
          pageSize.Height - margin.Top - margin.Bottom);
      });
      // One page per sheet: each sheet gets its own rectangle, since GetPageSize can differ per
      // sheet.
      if (_pagesPerSheet == 1)
      {
        getLayout = Combine(getLayout, (index, layout) =>
          layout.Select(item => item.SetRect(getTargetPageRect(index))));
      }
      else
      {
        // Several pages per sheet: sheet 0's rectangle is split once, and the same cells are
        // reused for every sheet.
        var targetRect = getTargetPageRect(0);
        var targets = SplitPage(targetRect, _pagesPerSheet, _printOptions.PageOrder, pagesGap);
        // When splitting flips the cell shape, e.g. 2 cells on a portrait sheet become
        // landscape-shaped, every page is turned a quarter turn unless AutoRotate handles it
        // later.
        if (!IsSameOrientation(targetRect.Size, targets.First().Size) && !_printOptions.AutoRotate)
        {
          getLayout = Combine(getLayout, pages => pages.Select(RotateBy270));
        }
        // ZipEx pairs pages with cells in order, so the cell sequence from SplitPage decides where
        // each page lands.
        getLayout = Combine(getLayout, pages => pages.ZipEx(targets, (item, rect) => item.SetRect(rect)));

      }
      if (_printOptions.AutoRotate)
      {
        getLayout = Combine(getLayout, pages =>
          pages.Select(item =>
          {
            var paperSize = _paperInfo.IsLandscape ? Swap(_paperInfo.SizeIn) : _paperInfo.SizeIn;
            // Any rotation already applied is taken into account, so an odd quarter-turn count
            // compares the page with width and height exchanged.
            var pageSize = item.Rotate%2 == 1 ? Swap(item.PageSize) : item.PageSize;
            // Without scaling the page is compared with the paper; otherwise with the cell it was
            // given.
            var isOrientationSame = _printOptions.PageScaling == PageScaling.None
              ? IsSameOrientation(pageSize, paperSize)
              : IsSameOrientation(pageSize, item.Rect.Size);
            if (!isOrientationSame)
            {
              return RotateBy270(item);
            }
            return item;
          }));
      }
      else
      {
        getLayout = Combine(getLayout, (index, pages) =>
          pages.Select(item =>
          {
            // Each placed page is turned by its own orientation: one quarter turn when paper and
            // page orientation differ.
            var rotate = GetRotation(_paperInfo.IsLandscape, _getPageInfo(item.PageIndex).IsLandscape);
            return item.RotateBy(rotate);
          }));
      }
      return getLayout;
    }

    private static int GetRotation(bool isPaperLandscape, bool isPageLandscape)
    {
      // Returns 1 when paper and page orientation differ, else 0.
      return Convert.ToInt32(isPaperLandscape != isPageLandscape);
    }

    public static PageLayoutItem RotateBy270(PageLayoutItem item)
    {
      // Three quarter turns, i.e. 270 degrees.
      return item.RotateBy(3);
    }

    private static Func<int, IEnumerable<PageLayoutItem>> Combine(Func<int, IEnumerable<PageLayoutItem>> layout,
      Func<IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
    {
      // Runs the earlier layout first, then applies the new step to its output.
      return i => process(layout(i));
    }

    private static Func<int, IEnumerable<PageLayoutItem>> Combine(Func<int, IEnumerable<PageLayoutItem>> layout,
      Func<int, IEnumerable<PageLayoutItem>, IEnumerable<PageLayoutItem>> process)
    {
      return i => process(i, layout(i));
    }

    private static IEnumerable<Rect> SplitPage(Rect targetRect, int pieceCount, PageOrder order, double gap)
    {
      // Pieces are doubled alternately per axis, starting with the longer one. A portrait sheet
      // with 4 pieces gets 2 rows, then 2 columns. Halving is integer, so 3 pieces yield 2 cells
      // and 6 yield 4.
      var isPortrait = targetRect.Height > targetRect.Width;
      var tilesProdPerDir = new[] {1, 1};
      var direction = isPortrait ? 1 : 0;
      var remaining = pieceCount;
      while (remaining > 1)
      {
        tilesProdPerDir[direction] *= 2;
        remaining /= 2;
        direction = (direction + 1)%tilesProdPerDir.Length;
      }
      var itemRect = new Rect(targetRect.X, targetRect.Y,
        targetRect.Width/tilesProdPerDir[0], targetRect.Height/tilesProdPerDir[1]);
      var cellSize = itemRect.Size;
      // Shrinks the cell on each side while cellSize keeps the full step, which opens the gap
      // between cells.
      if ((pieceCount > 1) && (gap > 0f))
      {
        itemRect = itemRect.Inflate(-gap/2, -gap/2);
      }

      var rowSeq = Enumerable.Range(0, tilesProdPerDir[1]);
      var colSeq = Enumerable.Range(0, tilesProdPerDir[0]);
      if (order == PageOrder.HorizontalReversed || order == PageOrder.VerticalReversed)
      {
        colSeq = colSeq.Reverse();
      }
      // For two pieces, which lie along the height on a portrait sheet, the row order is reversed,
      // so the first page goes to the lower cell.
      if (pieceCount == 2)
      {
        rowSeq = rowSeq.Reverse();
      }

      // Horizontal orders fill row by row; vertical orders fill column by column.
      var seqOfPairs = order == PageOrder.Horizontal || order == PageOrder.HorizontalReversed
        ? rowSeq.SelectMany(r => colSeq, (r, c) => new {R = r, C = c})
        : colSeq.SelectMany(c => rowSeq, (c, r) => new { R = r, C = c });
      // Offsets use the unshrunk cell size, so each inset rectangle stays centred in its cell.
      return seqOfPairs.Select(arg => itemRect.Offset(
        arg.C*cellSize.Width,
        arg.R*cellSize.Height));
    }

    /// <summary>
    /// Booklet always places 2 pages, multiple-pages mode uses the configured count, and every
    /// other mode uses 1.
    /// </summary>
    private static int GetPagesPerSheet(PrintOptions printOptions)
    {
      switch (printOptions.PageScaling)
      {
        case PageScaling.Booklet:
          return 2;
        case PageScaling.MultiplePages:
          return printOptions.PagesPerSheet;
        default:
          return 1;
      }
    }

    private static bool IsSameOrientation(Size sz1, Size sz2)
    {
      // A square size counts as portrait, since width must exceed height to count as landscape.
      return (sz1.Width > sz1.Height) == (sz2.Width > sz2.Height);
    }

    private static Size Swap(Size sz)
    {
      return new Size(sz.Height, sz.Width);
    }

    public ITransform GetTransform(PageLayoutItem layout)
    {
      // The page's footprint after rotation: one or three quarter turns exchange width and height.
      var size = layout.Rotate%2 == 1 ? Swap(layout.PageSize) : layout.PageSize;
      var rect = layout.Rect;
      var minimalSize = new Size(MinimalPageSizeIn, MinimalPageSizeIn);
      // Tiny or degenerate sizes are raised to the minimum before the division below.
      if (rect.Width < MinimalPageSizeIn || rect.Height < MinimalPageSizeIn)
        rect = new Rect(rect.Location, minimalSize);
      if (size.Width < MinimalPageSizeIn || size.Height < MinimalPageSizeIn)
        size = minimalSize;
      var scale = 1f;
      System.Drawing.PointF pageCenter;
      switch (_printOptions.PageScaling)
      {
        case PageScaling.None:
          // No scaling: the page keeps its size and its top-left sits at the rectangle's origin,
          // so it is not centred in the rectangle.
          pageCenter = (rect.Location + new Size(size.Width/2, size.Height/2)).ToSystem();
          break;
        default:
          // Fit scale is the smaller ratio: a 4x5 area and an 8x10 page give 0.5.
          // Shrink-to-printable-area never enlarges, so it caps the scale at 1.
          scale = (float)Math.Min(rect.Width/size.Width, rect.Height/size.Height);
          if (_printOptions.PageScaling == PageScaling.ShrinkToPrintableArea)
            scale = Math.Min(1f, scale);
          pageCenter = (rect.Location + new Size(rect.Width/2, rect.Height/2)).ToSystem();
          break;
      }
      using (var matrix = new Matrix())
      {
        // The unrotated page centre is used because rotation happens about the origin after this
        // translation. The chain centres the page, scales it, turns it by quarter turns and moves
        // it to the target centre.
        var originPoint = new Point(layout.PageSize.Width/2, layout.PageSize.Height/2).ToSystem();
        matrix.Translate(-originPoint.X, -originPoint.Y, MatrixOrder.Append);
        matrix.Scale(scale, scale, MatrixOrder.Append);
        matrix.Rotate(layout.Rotate*90, MatrixOrder.Append);
        matrix.Translate(pageCenter.X, pageCenter.Y, MatrixOrder.Append);

        return new MatrixTransform(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2],
          matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
      }
    }

    internal static ITransform Invert(ITransform tr)
    {
      // Recovers an affine transform from the images of the origin and the two unit points, then
      // inverts it. Only affine transforms are reproduced this way.
      var points = new[]
      {
        new Point(0.0, 0.0),
        new Point(1.0, 0.0),
        new Point(0.0, 1.0),
      }.Select(point => tr.Translate(point)).ToList();
      System.Drawing.PointF x = points[1].Offset(-points[0].X, -points[0].Y).ToSystem();
      System.Drawing.PointF y = points[2].Offset(-points[0].X, -points[0].Y).ToSystem();
      System.Drawing.PointF origin = points[0].ToSystem();
      using (var matrix = new Matrix(x.X, x.Y, y.X, y.Y, origin.X, origin.Y))
      {
        matrix.Invert();
        return new MatrixTransform(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2],
          matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
      }
    }

    /// <summary>
    /// Stores coefficients in the System.Drawing Matrix element order, with dx and dy as the last
    /// pair.
    /// </summary>
    internal class MatrixTransform : ITransform
    {
      private readonly double _m11;
      private readonly double _m12;
      private readonly double _m21;
      private readonly double _m22;
      private readonly double _dx;
      private readonly double _dy;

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
        // Row-vector form: x' = x*m11 + y*m21 + dx and y' = x*m12 + y*m22 + dy.
        return new Point(
          p.X*_m11 + p.Y*_m21 + _dx,
          p.X*_m12 + p.Y*_m22 + _dy);
      }
    }

  }
}
