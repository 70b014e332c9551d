/*
 * Adapts a System.Drawing.Printing.PrinterSettings to the viewer's printer settings model, handing
 * the printer name to the base class and converting its paper list on request.
 */
namespace GrapeCity.QuaveRen.Viewer.Win
{
    using System.Collections.Generic;
    using System.Drawing.Printing;

    internal sealed class WindowsPrinterSettings : GrapeCity.Viewer.Common.Model.PageSetup.PrinterSettings
    {
        private readonly PrinterSettings _settings;

        public WindowsPrinterSettings(PrinterSettings settings) : base(settings.PrinterName)
        {
            _settings = settings;
        }

        protected override IEnumerable<GrapeCity.Viewer.Common.Model.PageSetup.PaperSize> PopulatePaperSizes()
        {
            // System.Drawing paper sizes are in hundredths of an inch, so multiplying by 0.01
            // gives inches tagged as US units: 850 by 1100 becomes 8.5 by 11. Select is deferred,
            // so PaperSizes is read when the result is enumerated.
            return System.Linq.Enumerable.Select<System.Drawing.Printing.PaperSize, GrapeCity.Viewer.Common.Model.PageSetup.PaperSize>(System.Linq.Enumerable.Cast<System.Drawing.Printing.PaperSize>((System.Collections.IEnumerable)_settings.PaperSizes), (System.Func<System.Drawing.Printing.PaperSize, GrapeCity.Viewer.Common.Model.PageSetup.PaperSize>)(wps => new GrapeCity.Viewer.Common.Model.PageSetup.PaperSize(wps.PaperName, GrapeCity.Viewer.Common.Model.PageSetup.PaperSizeUnit.US, new GrapeCity.Viewer.Common.Size(wps.Width, wps.Height) * 0.01)));
        } 
    }
}
