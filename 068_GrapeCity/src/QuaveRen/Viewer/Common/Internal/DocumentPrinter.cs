/*
 * Prints a rendered document through a Printer. The selected page range is rendered page by page,
 * each page is split into paper-sized tiles, and the tiles are fed one at a time to the print
 * job's events. Print builds one enumerator over the tiles and keeps it in a field that the
 * QueryPageSettings and PrintPage handlers share. For that reason the enumerator must sit on the
 * first tile before the job starts. PrintPage renders the current tile and then advances the
 * enumerator, and QueryPageSettings reads the orientation of the tile about to print.
 */
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  public sealed class DocumentPrinter
  {
    /// <summary>
    /// Tolerance in inches: leftover page area this small does not start another tile.
    /// GetPrintPages also multiplies by this value to turn hundredths of an inch into inches.
    /// </summary>
    public const double PaperSizeEpsilon = 0.01;
    private readonly IPageDocument _pageDocument;
    private readonly IDocumentRenderer _documentRenderer;
    private readonly Printer _printer;
    /// <summary>
    /// Hard margins are read once per job and used to move each tile back to the paper edge.
    /// </summary>
    private float _hardMarginX;
    private float _hardMarginY;
    /// <summary>
    /// Shared by the event handlers; Current is the tile being printed.
    /// </summary>
    private IEnumerator<PrintPage> _pagesEnumerator;

    public DocumentPrinter(IPageDocument pageDocument, IDocumentRenderer documentRenderer, Printer printer)
    {
      _pageDocument = pageDocument;
      _documentRenderer = documentRenderer;
      _printer = printer;
    }

    /// <summary>
    /// Print
    /// </summary>
    /// <param name="async">If true - print in new thread </param>
    public void Print(bool async)
    {
      // The enumerator is moved to the first tile before the handlers are attached, so an empty
      // range returns without starting a job. The finally block detaches both handlers on every
      // exit path, including errors passed to HandleAsyncPrintingError.
      ThreadStart printingRoutine = () =>
                                      {
                                        try
                                        {
                                          _pagesEnumerator = GetPrintPages().GetEnumerator();
                                          if (!_pagesEnumerator.MoveNext())
                                            return;

                                          _hardMarginX = _printer.DefaultPageSettings.HardMarginX;
                                          _hardMarginY = _printer.DefaultPageSettings.HardMarginY;

                                          _printer.QueryPageSettings += OnQueryPageSettings;
                                          _printer.PrintPage += OnPrintPage;

                                          _printer.Print();
                                        }
                                        catch (Exception e)
                                        {
                                          _printer.HandleAsyncPrintingError(e);
                                        }
                                        finally
                                        {
                                          _printer.PrintPage -= OnPrintPage;
                                          _printer.QueryPageSettings -= OnQueryPageSettings;
                                        }
                                      };

      if (async)
      {
        var printThread = new Thread(printingRoutine);
        // The apartment state is set before Start, because SetApartmentState must be called on a
        // thread that has not yet started.
        printThread.SetApartmentState(ApartmentState.STA);
        printThread.Start();
      }
      else
      {
        printingRoutine();
      }
    }

    private void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
    {
      // Runs before each page, so Current is the tile that the next PrintPage call renders. When
      // there is no current tile, the page prints in portrait.
      e.PageSettings.Landscape = _pagesEnumerator.Current?.Landscape ?? false;
    }

    private IEnumerable<PageViewInfo> GetPageViewsInRange()
    {
      // AllPages starts at index 0. Any other range turns the one-based FromPage into a zero-based
      // index.
      var startingPage = _printer.PrinterSettings.PrintRange == PrintRange.AllPages
                           ? 0
                           : _printer.PrinterSettings.FromPage - 1;
      // Pages are rendered lazily, one per step of the enumerator. The loop stops once
      // IsPageInRange reports that the index is past the end. For example, FromPage 2 and ToPage 4
      // yield indices 1, 2 and 3.
      for (var currentPrintingPage = startingPage; !IsPageInRange(currentPrintingPage); currentPrintingPage++)
      {
        var pageView = _documentRenderer.RenderPage(currentPrintingPage);
        var page = _pageDocument?.GetPage(currentPrintingPage);

        // Paper size and orientation come from the document page when one is available. Otherwise
        // the rendered view's size is used, with portrait orientation.
        yield return new PageViewInfo(
          pageView,
          page?.PaperInfo.SizeIn ?? pageView.Size,
          page?.PaperInfo.IsLandscape ?? false);
      }
    }

    internal IEnumerable<PrintPage> GetPrintPages()
    {
      var paperSize = new Size(_printer.DefaultPageSettings.PaperSize.Width,
                               _printer.DefaultPageSettings.PaperSize.Height);
      // PaperSize reports hundredths of an inch, so multiplying by 0.01 gives inches: 850 by 1100
      // becomes 8.5 by 11.
      var paperSizeInInches = paperSize.Scale(PaperSizeEpsilon, PaperSizeEpsilon);
      var pageViews = GetPageViewsInRange();

      return pageViews.SelectMany(pageView => SplitPage(pageView, paperSizeInInches, pageView.Landscape));
    }

    /// <summary>
    /// Returns true once pageIndex is past the last page to print, not while it is inside the
    /// range. Every range other than AllPages ends at ToPage.
    /// </summary>
    private bool IsPageInRange(int pageIndex)
    {
      switch (_printer.PrinterSettings.PrintRange)
      {
        case PrintRange.AllPages:
          return pageIndex >= _printer.PrinterSettings.MaximumPage;
        case PrintRange.SomePages:
          return pageIndex >= _printer.PrinterSettings.ToPage;
        default:
          return pageIndex >= _printer.PrinterSettings.ToPage;
      }
    }

    [SuppressMessage("Microsoft.Security", "CA2102:CatchNonClsCompliantExceptionsInGeneralHandlers")]
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Globalization",
                     "CA1303:DoNotPassLiteralsAsLocalizedParameters",
                     MessageId = "System.Diagnostics.Debug.WriteLine(System.String,System.String)")]
    private void OnPrintPage(object sender, PrintPageEventArgs ppea)
    {
      try
      {
        if (ppea == null || ppea.Graphics == null)
        {
          return;
        }
        // Shifts the drawing back by the hard margins, so tile coordinates start at the paper edge
        // instead of at the printable area.
        if (_hardMarginX > 0 || _hardMarginY > 0)
        {
          float top = _hardMarginX;
          float left = _hardMarginY;
          ppea.Graphics.TranslateTransform(-top, -left);
        }
        _pagesEnumerator.Current.Render(ppea.Graphics);
      }
      catch (System.Security.SecurityException)
      {
        // This might happen if we are setting graphics with settings that are not supported by the current printer/pagesize/papersource
      }
      finally
      {
        // Advancing in finally keeps the job moving even when rendering a tile fails. HasMorePages
        // becomes false after the last tile.
        ppea.HasMorePages = _pagesEnumerator.MoveNext();
      }
    }

    /// <summary>
    /// Splits the page into paper-sized print pages
    /// </summary>
    internal static IEnumerable<PrintPage> SplitPage(PageViewInfo pageViewInfo, Size paperSize, bool paperLandscape)
    {
      // For landscape paper, width and height are swapped before tiling.
      paperSize = paperLandscape ? new Size(paperSize.Height, paperSize.Width) : paperSize;
      var pageSize = pageViewInfo.Size;
      // Tiles step down the page in rows and across it in columns, one paper size at a time, and a
      // remainder no larger than the tolerance is dropped. For example, an 8.5 by 14 inch page on
      // 8.5 by 11 paper gives two tiles, at offsets (0, 0) and (0, -11). A second column would
      // start at 8.5 with nothing left to cover.
      for (double y = 0; pageSize.Height - y > PaperSizeEpsilon; y += paperSize.Height)
      {
        for (double x = 0; pageSize.Width - x > PaperSizeEpsilon; x += paperSize.Width)
        {
          yield return new PrintPage(pageViewInfo.PageView, new Point(-x, -y), pageViewInfo.Landscape);
        }
      }
    }

    internal struct PageViewInfo
    {
      public readonly PageView PageView;
      public readonly Size Size;
      public readonly bool Landscape;

      public PageViewInfo(PageView pageView, Size size, bool landscape)
      {
        PageView = pageView;
        Size = size;
        Landscape = landscape;
      }
    }

    /// <summary>
    /// Represents print page - one of the pages to print after page splitting 
    /// </summary>
    internal sealed class PrintPage
    {
      public readonly bool Landscape;
      public readonly PageView PageView;
      public readonly Point Offset;

      public PrintPage(PageView pageView, Point offset, bool landscape)
      {
        Landscape = landscape;
        PageView = pageView;
        Offset = offset;
      }

      public void Render(System.Drawing.Graphics graphics)
      {
        // Page views that cannot draw to a Graphics are skipped, which leaves that sheet blank.
        var graphicsRenderer = PageView as IGraphicsRenderer;
        if (graphicsRenderer == null)
        {
          return;
        }
        // The transform is saved first, so the tile offset does not stay applied after this call.
        Matrix backupTransform = graphics.Transform.Clone();

        // The negative inch offset is multiplied by 100 to match the hundredths-of-an-inch scale
        // the paper size was given in. This moves the wanted tile of the page onto the sheet.
        graphics.TranslateTransform(
          (float)Offset.X * 100,
          (float)Offset.Y * 100);

        graphicsRenderer.Render(graphics);

        graphics.Transform = backupTransform;
      }
    }
  }
}
