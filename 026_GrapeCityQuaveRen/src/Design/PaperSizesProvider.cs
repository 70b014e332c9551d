/*
 * Builds and caches the design-time list of paper sizes from the local printer, and matches a
 * page's name and dimensions against that list. PaperSizes creates a Printer on first access and
 * converts each System.Drawing PaperSize into a DesignPaperSize in the designer culture's default
 * length unit. It keeps the result in a shared static list. GetDesignPaperSize scans that list for
 * a match and otherwise reuses or appends a custom entry, so later callers see the changed list.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.PageReportModel;

using CommonResources = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
    /// Provides the list of page sizes using Window's System.Drawing.Printing.PaperSize.
    /// </summary>
	static internal class PaperSizesProvider
    {
		/// <summary>
		/// Custom-kind printer sizes with exactly this paper name are dropped from the list.
		/// </summary>
		const string ArCustomForm = "ARCustomForm";
        
        public static readonly string PrinterDefaultString = CommonResources.PRINTERDEFAULT;

        public static readonly string CustomPaperString = CommonResources.CUSTOMPAPER;

        // Compare paper sizes in mm and round them.
        private static readonly Func<Length, int> MmComparable = l => (int)Math.Round(l.ToMillimeters());
            
        // Compare paper sizes in inches and round them.
        private static readonly Func<Length, int> InchComparable = l => (int)Math.Round(l.ToInches() * 100);
        /// <summary>
        /// Built once and then shared by every caller. GetDesignPaperSize may append a custom entry
        /// to it.
        /// </summary>
        private static List<DesignPaperSize> _list;
        public static List<DesignPaperSize> PaperSizes
        {
            get
            {
                if (_list == null)
                {
                    var service = GlobalServices.Instance.GetService(typeof(DesignerCultureService));
                    var culture = service as DesignerCultureService;
                    // Without the culture service, the enum's default unit is used.
                    var unit = culture != null ? (Length.Unit) culture.DefaultLengthUnit : default(Length.Unit);
                    // The printer is disposed once its sizes have been copied into DesignPaperSize
                    // objects.
                    using (var printer = new Printer())
                    {
                        _list = GetPaperSizes(printer, false)
                             .Select(ps => new DesignPaperSize(ps, unit)).ToList();
                    }
                }
                return _list;
            }
        }

        public static DesignPaperSize GetDesignPaperSize(string designPaperSizeName, Length width, Length height,
            bool landscape)
        {
            DesignPaperSize customPaperSize = null;
            // Reading PaperSizes here also ensures _list exists, which the Add below relies on.
            foreach (DesignPaperSize paperSize in PaperSizes)
            {
                if (string.Compare(paperSize.Name, CustomPaperString, true, CultureInfo.InvariantCulture) == 0)
                    customPaperSize = paperSize;
                // Landscape input is compared as portrait: a page 11 wide and 8.5 high is checked
                // as 8.5 by 11, which matches Letter.
                if (landscape && CompareSizes(designPaperSizeName, paperSize, height, width))
                {
                    return paperSize;
                }
                if (!landscape && CompareSizes(designPaperSizeName, paperSize, width, height))
                {
                    return paperSize;
                }
            }
            // An existing custom entry is changed in place, so any caller already holding it sees
            // the new width and height.
            if (customPaperSize == null)
            {
                customPaperSize = new DesignPaperSize(CustomPaperString, width, height);
                _list.Add(customPaperSize);
            }
            else
            {
                customPaperSize.Width = width;
                customPaperSize.Height = height;
            }
            return customPaperSize;
        }

        /// <summary>
        /// Allows to find if current page size corresponds to the given one.
        /// </summary>
        /// <param name="designPaperSizeName">Name of paper size exported to .ndf file.</param>
        /// <param name="paperSize">Page size to be compared with the one in printer's page sizes list.</param>
        /// <param name="width">Width of the paper (portrait orientation).</param>
        /// <param name="height">Height of the paper (portrait orientation).</param>
        private static bool CompareSizes(string designPaperSizeName, DesignPaperSize paperSize,
            Length width, Length height)
        {
            bool nameIsOk = string.IsNullOrEmpty(designPaperSizeName) || paperSize.Name == designPaperSizeName;
            // The listed size's original unit picks the precision: whole millimeters for
            // centimeter sizes, otherwise hundredths of an inch.
            Func<Length, int> comparable = paperSize.Width.OriginalUnit == Length.Unit.Centimeters
                ? MmComparable
                : InchComparable;
            // Both dimensions must match after rounding; A4 at 210 × 297 mm matches 210.3 × 296.8
            // mm.
            return comparable(paperSize.Width) == comparable(width) && comparable(paperSize.Height) == comparable(height) && nameIsOk;
        }

        public static bool CompareSizes(string designPaperSizeName, DesignPaperSize paperSize, DesignSize designSize)
        {
            return CompareSizes(designPaperSizeName, paperSize, designSize.Width, designSize.Height);
        }

        public static List<PaperSize> GetPaperSizes(Printer printer, bool addCustom)
        {
            var sizes = new List<PaperSize>();
            // PaperSize measures in hundredths of an inch, so a virtual printer offers only an 8.5
            // × 11 inch default.
            if (printer.IsVirtual)
            {
                sizes.Add(new PaperSize(PrinterDefaultString, 850, 1100));
            }
            else
            {
                // The printer's current default size always comes first, under the printer-default
                // name.
                sizes.Add(new PaperSize(PrinterDefaultString, printer.DefaultPageSettings.PaperSize.Width,
                    printer.DefaultPageSettings.PaperSize.Height));
                foreach (PaperSize ps in printer.PrinterSettings.PaperSizes)
                {
                    // Sizes whose text is empty or whose ToString throws are skipped, and the
                    // remaining sizes are still listed.
                    try
                    {
                        if (!string.IsNullOrEmpty(ps.ToString()))
                        {
                            if (!(ps.Kind == PaperKind.Custom && ps.PaperName == ArCustomForm))
                            {
                                sizes.Add(ps);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (addCustom)
            {
                // The custom placeholder starts at 8.5 × 11 inches, the same as the virtual
                // default.
                sizes.Add(new PaperSize(CustomPaperString, 850, 1100));
            }
            return sizes;
        }
    }
}
