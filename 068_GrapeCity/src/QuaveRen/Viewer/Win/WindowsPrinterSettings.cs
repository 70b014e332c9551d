/*
 * Adapts System.Drawing printer settings to the viewer's PrinterSettings, taking the printer name
 * for the base class and converting the printer's paper sizes.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal sealed class WindowsPrinterSettings : PrinterSettings
  {
    private readonly System.Drawing.Printing.PrinterSettings _settings;

    public WindowsPrinterSettings(System.Drawing.Printing.PrinterSettings settings)
      : base(settings.PrinterName)
    {
      _settings = settings;
    }

    protected override IEnumerable<PaperSize> PopulatePaperSizes()
    {
      // System.Drawing paper dimensions are in hundredths of an inch, so scaling by 0.01 gives
      // inches: 850 by 1100 becomes 8.5 by 11.
      return _settings.PaperSizes.Cast<System.Drawing.Printing.PaperSize>()
        .Select(wps => new PaperSize(wps.PaperName, PaperSizeUnit.US, new Common.Size(wps.Width, wps.Height) * 0.01));
    }
  }
}
