using SDI = System.Drawing;
using GrapeCity.QuaveRen.Win.Internal;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Provides extension methods for <see cref="IPrinterSettings"/>.
    /// </summary>
    public static class PrinterExtensions
    {
        /// <summary>
        /// Exports the printer settings into the GDI equivalent.
        /// </summary>
        /// <param name="ps">Source printer settings.</param>
        /// <returns>GDI printer settings.</returns>
        public static SDI.Printing.PrinterSettings ToGdi(this IPrinterSettings ps)
        {
            // Null or invalid input yields GDI defaults for the current default printer rather
            // than null, unlike FromGdi.
            if (ps == null || !ps.IsValid)
                return new SDI.Printing.PrinterSettings();
            // Where DefaultPageSettings returns a new copy on each read, the page defaults are
            // written into the printer's DEVMODE instead.
            var result = new SDI.Printing.PrinterSettings
            {
                Collate = ps.Collate,
                Copies = ps.Copies,
                Duplex = GdiConverter.ToGdi(ps.Duplex),
                MaximumPage = ps.MaximumPage,
                MinimumPage = ps.MinimumPage,
                PrintRange = ps.PrintRange,
                FromPage = ps.FromPage,
                ToPage = ps.ToPage,
                PrintToFile = ps.PrintToFile,
                PrintFileName = ps.PrintFileName,
                PrinterName = ps.PrinterName
            };
            var page = result.DefaultPageSettings;
            page.Color = ps.DefaultPageSettings.Color;
            page.Landscape = ps.DefaultPageSettings.Landscape;
            page.Margins = GdiConverter.ToGdi(ps.DefaultPageSettings.Margins);
            page.PaperSize = GdiConverter.ToGdi(ps.DefaultPageSettings.PaperSize);
            page.PaperSource = GdiConverter.ToGdi(ps.DefaultPageSettings.PaperSource);
            if (ReferenceEquals(page, result.DefaultPageSettings))
                return result;
            var hdevmode = result.GetHdevmode();
            try
            {
                page.CopyToHdevmode(hdevmode);
                result.SetHdevmode(hdevmode);
            }
            finally
            {
                Marshal.FreeHGlobal(hdevmode);
            }
            return result;
        }

        /// <summary>
        /// Creates the printer settings by the GDI equivalent.
        /// </summary>
        /// <param name="ps">GDI printer settings.</param>
        /// <returns>Source printer settings.</returns>
        public static IPrinterSettings FromGdi(this SDI.Printing.PrinterSettings ps)
        {
            // Null maps to null here, while ToGdi turns null into a default object.
            if (ps == null)
                return null;
            // The adapter wraps the given GDI object instead of copying it.
            return new PrinterSettingsAdapter(ps);
        }

        /// <summary>
        /// Exports the page settings into the GDI equivalent.
        /// </summary>
        /// <param name="ps">Source page settings.</param>
        /// <returns>GDI page settings.</returns>
        public static SDI.Printing.PageSettings ToGdi(this IPageSettings ps)
        {
            // Null yields a default PageSettings, not null.
            if (ps == null)
                return new SDI.Printing.PageSettings();
            return new SDI.Printing.PageSettings
            {
                Color = ps.Color,
                Landscape = ps.Landscape,
                Margins = GdiConverter.ToGdi(ps.Margins),
                PaperSize = GdiConverter.ToGdi(ps.PaperSize),
                PaperSource = GdiConverter.ToGdi(ps.PaperSource)
            };
        }

        /// <summary>
        /// Creates the page settings by the GDI equivalent.
        /// </summary>
        /// <param name="ps">GDI printer settings.</param>
        /// <returns>Source page settings.</returns>
        public static IPageSettings FromGdi(this SDI.Printing.PageSettings ps)
        {
            if (ps == null)
                return null;
            return new PageSettingsAdapter(ps);
        }
    }
}
