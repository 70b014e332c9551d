using System;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.Page;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.SharpCells;
using PageOrientation = GrapeCity.QuaveRen.Export.Excel.Page.PageOrientation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  /// <summary>
  /// Represents set of page settings.
  /// </summary>
  internal class PageSetup : IPageSetup
  {
    /// <summary>
    /// Gets left margin of printed pages.
    /// </summary>
    public double LeftMargin { get; } = 1.5;

    /// <summary>
    /// Gets top margin of printed pages.
    /// </summary>
    public double TopMargin { get; } = 1.5;

    /// <summary>
    /// Gets right margin of printed pages.
    /// </summary>
    public double RightMargin { get; } = 1.5;

    /// <summary>
    /// Gets bottom margin of printed pages.
    /// </summary>
    public double BottomMargin { get; } = 1.5;

    /// <summary>
    /// Gets header margin of printed pages.
    /// </summary>
    public double HeaderMargin { get; } = 0.5;

    /// <summary>
    /// Gets footer margin of printed pages.
    /// </summary>
    public double FooterMargin { get; } = 0.5;

    /// <summary>
    /// Gets black and white printing option.
    /// </summary>
    public bool BlackAndWhite { get; } = false;

    /// <summary>
    /// Gets number of vertical pages in fit to sheet setting.
    /// </summary>
    public int FitToPagesTall { get; } = 1;

    /// <summary>
    /// Gets number of horizontal pages in fit to sheet.
    /// </summary>
    public int FitToPagesWide { get; } = 1;

    /// <summary>
    /// Gets draft printing option.
    /// </summary>
    public bool Draft { get; } = false;

    /// <summary>
    /// Gets print notes option.
    /// </summary>
    public bool PrintNotes { get; } = false;

    /// <summary>
    /// Gets the page order option.
    /// </summary>
    public PageOrderValues Order { get; }

    /// <summary>
    /// Gets page orientation option.
    /// </summary>
    public OrientationValues PageOrientation { get; } = OrientationValues.Portrait;

    /// <summary>
    /// Gets paper size option.
    /// </summary>
    public PaperSize PaperSize { get; } = PaperSize.A4;

    /// <summary>
    /// Gets zoom option.
    /// </summary>
    public int Zoom { get; } = 100;

    /// <summary>
    /// Gets first page number.
    /// </summary>
    public int FirstPageNumber { get; } = 1;

    /// <summary>
    /// Null settings leave every property at its initializer default: portrait, A4, 1.5 margins and
    /// no explicit page order.
    /// </summary>
    public PageSetup(ExcelPageSettings pageSettings, PaperSizes reportPaperSize = PaperSizes.Default)
    {
      if (pageSettings == null)
      {
        return;
      }
      // Orientation and paper size always come from the settings; margins are copied only when the
      // settings ask for them, otherwise the 1.5 defaults stay.
      PageOrientation = ConvertPageOrientation(pageSettings.Orientation);
      // A sheet whose settings give no paper size takes the report's.
      PaperSize = ConvertPaperSize(pageSettings.PaperSize == PaperSizes.Default ? reportPaperSize : pageSettings.PaperSize);

      if (pageSettings.IncludeMargins)
      {
        LeftMargin = pageSettings.LeftMarginIn;
        RightMargin = pageSettings.RightMarginIn;
        TopMargin = pageSettings.TopMarginIn;
        BottomMargin = pageSettings.BottomMarginIn;
      }
    }

    private static OrientationValues ConvertPageOrientation(PageOrientation pageOrientation)
    {
      switch (pageOrientation)
      {
        case Page.PageOrientation.Default:
          return OrientationValues.Default;

        case Page.PageOrientation.Portrait:
          return OrientationValues.Portrait;

        case Page.PageOrientation.Landscape:
          return OrientationValues.Landscape;

        default:
          // Any orientation outside Default, Portrait and Landscape throws instead of being mapped
          // silently.
          throw new ArgumentOutOfRangeException(nameof(pageOrientation));
      }
    }

    private static PaperSize ConvertPaperSize(PaperSizes paperSize)
    {
      try
      {
        // Default is treated as A4 so that an unset paper size matches the default of the property.
        if (paperSize == PaperSizes.Default)
        {
          paperSize = PaperSizes.A4;
        }

        // The cast relies on the two enums sharing numeric values; a failure falls back to the
        // user-defined size.
        return (PaperSize) paperSize;
      }
      catch (Exception)
      {
        return PaperSize.User;
      }
    }
  }
}
