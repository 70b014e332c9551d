/*
 * Builds the Excel print setup for a page from the export settings, falling back to the laid-out
 * page's paper data and then to fixed defaults. The constructor resolves the orientation and paper
 * size, and resolves the four margins only when margins are included. Every other option keeps its
 * field initializer, because nothing assigns it. The getters expose these values through
 * IPageSetup.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Tools;
using PaperOrientation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.PaperOrientation;

#nullable enable

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal class PrintSetup : IPageSetup
  {
    /// <summary>
    /// This flag is never assigned, so it is always false, and the same holds for draft and
    /// printNotes.
    /// </summary>
    private readonly bool blackAndWhite;

    private readonly bool draft;

    private readonly bool printNotes;

    /// <summary>
    /// Margins are in inches, and these 1.5-inch values remain whenever the settings are null or
    /// IncludeMargins is false.
    /// </summary>
    private readonly double leftMargin = 1.5;

    private readonly double topMargin = 1.5;

    private readonly double rightMargin = 1.5;

    private readonly double bottomMargin = 1.5;

    private readonly double headerMargin = 0.5;

    private readonly double footerMargin = 0.5;

    private readonly int fitToPagesTall = 1;

    private readonly int fitToPagesWide = 1;

    private readonly OrientationValues pageOrientation = OrientationValues.Portrait;

    private readonly GrapeCity.SharpCells.PaperSize paperSize = GrapeCity.SharpCells.PaperSize.A4;

    private readonly int zoom = 100;

    private readonly int firstPageNumber = 1;

    private readonly PageOrderValues pageOrder = PageOrderValues.DownThenOver;

    public PrintSetup(
      ExcelPageSettings pageSettings,
      ILayoutPrintPage page,
      PaperSizes defaultPaperSize)
    {
      // With no settings, every property keeps its default: portrait A4 with 1.5-inch margins.
      if (pageSettings == null)
        return;
      this.pageOrientation = PrintSetup.GetOrientation(pageSettings.Orientation, page != null ? page.PaperOrientation : PaperOrientation.Portrait);
      // For a landscape page, the page's width and height are swapped before the lookup. With no
      // page, both dimensions are 0, which makes GetPaperSize skip matching by dimensions.
      this.paperSize = PrintSetup.GetPaperSize(pageSettings.PaperSize != default(PaperSizes) ? pageSettings.PaperSize : defaultPaperSize, page != null && page.PaperOrientation == PaperOrientation.Landscape ? page.PaperHeight : page != null ? page.PaperWidth : 0f, page != null && page.PaperOrientation == PaperOrientation.Landscape ? page.PaperWidth : page != null ? page.PaperHeight : 0f);
      if (!pageSettings.IncludeMargins)
        return;
      // A positive setting wins. Otherwise the page margin in twips is divided by 1440 to give
      // inches and rounded to three places, so 1080 twips gives 0.75. With no page, the setting is
      // used even when it is zero or negative.
      this.leftMargin = pageSettings.LeftMarginIn > 0.0 || page == null ? pageSettings.LeftMarginIn : Math.Round(page.PaperLeftMargin / 1440f, 3);
      this.rightMargin = pageSettings.RightMarginIn > 0.0 || page == null ? pageSettings.RightMarginIn : Math.Round(page.PaperRightMargin / 1440f, 3);
      this.topMargin = pageSettings.TopMarginIn > 0.0 || page == null ? pageSettings.TopMarginIn : Math.Round(page.PaperTopMargin / 1440f, 3);
      this.bottomMargin = pageSettings.BottomMarginIn > 0.0 || page == null ? pageSettings.BottomMarginIn : Math.Round(page.PaperBottomMargin / 1440f, 3);
    }

    public double LeftMargin => this.leftMargin;

    public double TopMargin => this.topMargin;

    public double RightMargin => this.rightMargin;

    public double BottomMargin => this.bottomMargin;

    public double HeaderMargin => this.headerMargin;

    public double FooterMargin => this.footerMargin;

    public int FitToPagesTall => this.fitToPagesTall;

    public int FitToPagesWide => this.fitToPagesWide;

    public OrientationValues PageOrientation => this.pageOrientation;

    public GrapeCity.SharpCells.PaperSize PaperSize => this.paperSize;

    public bool BlackAndWhite => this.blackAndWhite;

    public bool Draft => this.draft;

    public int Zoom => this.zoom;

    public bool PrintNotes => this.printNotes;

    public int FirstPageNumber => this.firstPageNumber;

    public PageOrderValues Order => this.pageOrder;

    private static OrientationValues GetOrientation(
      GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation orientation,
      PaperOrientation paperOrientation)
    {
      OrientationValues orientationValues;
      switch (orientation)
      {
        case GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation.Default:
          // Default follows the page's paper orientation, which counts as portrait when there is
          // no page.
          orientationValues = paperOrientation == PaperOrientation.Landscape ? OrientationValues.Landscape : OrientationValues.Portrait;
          break;
        case GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation.Portrait:
          orientationValues = OrientationValues.Portrait;
          break;
        case GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation.Landscape:
          orientationValues = OrientationValues.Landscape;
          break;
        default:
          throw new ArgumentOutOfRangeException("pageOrientation");
      }
      return orientationValues;
    }

    private static GrapeCity.SharpCells.PaperSize GetPaperSize(PaperSizes paperSize, float width, float height)
    {
      // Dimensions are matched to a standard size only when no explicit size was given and both
      // dimensions are positive, and the first match is taken.
      if (paperSize == default(PaperSizes) && width > 0.0f && height > 0.0f)
      {
        var standardSize = PaperSizesProvider.GetAllSizes(GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(width), GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(height)).FirstOrDefault();
        // FirstOrDefault on an empty result returns a default tuple, so all-default fields mean no
        // standard size matched.
        bool notFound = standardSize.Item1 == default(PaperSizesProvider.PaperSizes)
          && standardSize.Item2 == new GrapeCity.QuaveRen.PageReportModel.Length()
          && standardSize.Item3 == new GrapeCity.QuaveRen.PageReportModel.Length();
        if (!notFound)
        {
          try
          {
            return (GrapeCity.SharpCells.PaperSize) standardSize.Item1;
          }
          catch (Exception)
          {
            // A failed conversion falls back to a user-defined paper size.
            return GrapeCity.SharpCells.PaperSize.User;
          }
        }
      }
      try
      {
        // With no explicit size and no match by dimensions, A4 is used.
        return (GrapeCity.SharpCells.PaperSize) (paperSize != default(PaperSizes) ? paperSize : PaperSizes.A4);
      }
      catch (Exception)
      {
        return GrapeCity.SharpCells.PaperSize.User;
      }
    }
  }
}
