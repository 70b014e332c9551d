/*
 * Shared helpers for the template generators: unit constants, size clamping, and walks up the
 * report container tree. One walk finds an item's parent report item, crossing from a subreport's
 * Report to its Subreport item. Another finds a page section's vertical offset. The file also has
 * point rounding, a cached measurement of characters per inch for a font, and float comparisons
 * with a tolerance of 0.00001.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.PageReportModel;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    /// <summary>
    /// Provides some common routines.
    /// </summary>
    internal sealed class Utils
    {
        #region Public constants

        /// <summary>
        /// Number of twips per inch.
        /// </summary>
        public const float TWIPSPERINCH = 14400 / 10f;

        /// <summary>
        /// Number of points per inch.
        /// </summary>
        public const float POINTSPERINCH = 72;

        #endregion

        #region Public methods

        /// <summary>
        /// Clamps negative components to zero. For example, (-3, 5) becomes (0, 5).
        /// </summary>
        public static SizeF TrimExcess(SizeF excess)
        {
            return new SizeF(Math.Max(0, excess.Width), Math.Max(0, excess.Height));
        }

        /// <summary>
        /// Only Line items skip range styling.
        /// </summary>
        public static bool SkipRangeStyle(ReportItem item)
        {
            return
                item is Line;
        }

        /// <summary>
        /// Climbs past containers that are not report items, such as sections and bodies. If the
        /// climb reaches a Report with no parent, the Subreport mapped to it is returned. If there
        /// is no such mapping, the result is null.
        /// </summary>
        public static ReportItem GetParentReportItem(ReportItem item)
        {
            IReportComponentContainer container = item.Parent;
            while (container != null && !(container is ReportItem))
            {
                IReportComponentContainer previous = container;
                container = previous.Parent;
                if (container == null && previous is Report)
                {
                    Subreport subreport = TemplateGeneratorProcessor.MapSubreport(previous as Report);
                    if (subreport != null)
                        return subreport;
                }
            }
            return container as ReportItem;
        }

        /// <summary>
        /// Returns the offset in points. Body items are offset by the page header height. Page
        /// footer items are offset by the header plus the body height. Page header items and items
        /// outside any section get 0.
        /// </summary>
        public static float GetPageSectionVerticalOffset(ReportItem item)
        {
            IReportComponentContainer container = item.Parent;
            while (container != null)
            {
                if (container is Body)
                {
                    Report report = container.Parent as Report;
                    if (report != null && report.PageHeader != null)
                        return report.PageHeader.Height.ToPoints();
                    return 0;
                }
                if (container is PageHeaderFooter)
                {
                    float offset = 0;
                    Report report = container.Parent as Report;
                    // The identity comparison is what separates the footer from the header, which
                    // gets 0. Example: a 1in header (72pt) and a 5in body (360pt) give a footer
                    // offset of 432pt.
                    if (report != null && report.PageFooter != null && report.PageFooter == container)
                    {
                        if (report.PageHeader != null)
                            offset += report.PageHeader.Height.ToPoints();
                        offset += report.Body.Height.ToPoints();
                    }
                    return offset;
                }
                container = container.Parent;
            }
            return 0;
        }

        /// <summary>
        /// Rounds to two decimals, so 12.3456 becomes 12.35.
        /// </summary>
        public static float RoundPoints(float points)
        {
            return RoundPoints(points, 2);
        }

        public static float RoundPoints(float points, int digits)
        {
            return (float) Math.Round(points, digits);
        }

        /// <summary>
        /// Returns the number of characters per inch.
        /// </summary>
        /// <param name="fontName">The font name.</param>
        /// <param name="fontSize">The font size.</param>
        /// <returns>The number of characters per inch.</returns>
        public static float CharactersPerInchX(string fontName, float fontSize)
        {
            // The cache key joins the font name with the size truncated to an integer. "Arial" at
            // 10.5 gives "Arial10", so sizes 10 and 10.5 share one entry.
            string index = fontName + (int)fontSize;
            object val;
            // The cache is a static Hashtable shared by all callers, so reads and writes are
            // locked. Measuring happens outside the lock, so two threads may measure the same key,
            // and the later write stores the same result.
            lock (_charSpaceDict)
            {
                val = _charSpaceDict[index];
            }
            // A Hashtable returns null for a missing key, which triggers measurement.
            if (val != null) return (float)val;
            float dpiX;
            SizeF size;
            using (Font font = new Font(fontName, fontSize, FontInfoExtensions.ValidateStyle(fontName, FontStyle.Regular),
                    GraphicsUnit.Point))
            {
                // set graphics unit to pixels, otherwise measurement cannot be right
                using (var bitmap = new Bitmap(1, 1))
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    dpiX = graphics.DpiX;
                    graphics.PageUnit = GraphicsUnit.Pixel;
                    size = graphics.MeasureString("01234567", font);
                }
            }
            // Averages eight digits and rounds to whole pixels per character. A 61px string gives
            // 7.625, which rounds to 8, then 64/8 = 8.
            var width = (int)(Math.Round(size.Width / 8) * 8) / 8f;
            // At 96 dpi with 8px characters, this gives (96 - 5) / 8 = 11.375 characters per inch.
            float charsPerInch = (dpiX - 5) / width; // 5 for "fudge" factor
            lock (_charSpaceDict)
            {
                _charSpaceDict[index] = charsPerInch;
            }
            return charsPerInch;
        }

        #endregion

        #region Approximate checks helpers

        /// <summary>
        /// True only when op2 exceeds op1 by more than the threshold. The OrEquals variants accept
        /// op1 up to threshold past op2. For example, ApproxEquals(1f, 1.000005f) is true.
        /// </summary>
        internal static bool ApproxLess(float op1, float op2)
        {
            return (op2 - op1 > threshold);
        }

        internal static bool ApproxLessOrEquals(float op1, float op2)
        {
            return ((op2 - op1) >= -threshold);
        }

        internal static bool ApproxEquals(float op1, float op2)
        {
            return (Math.Abs(op2 - op1) <= threshold);
        }

        internal static bool ApproxGreater(float op1, float op2)
        {
            return ((op1 - op2) > threshold);
        }

        internal static bool ApproxGreaterOrEquals(float op1, float op2)
        {
            return ((op1 - op2) >= -threshold);
        }

        internal static bool ApproxEquals(SizeF op1, SizeF op2)
        {
            return (ApproxEquals(op1.Width, op2.Width) && ApproxEquals(op1.Height, op2.Height));
        }

        #endregion

        #region Private fields: statics
        /// <summary>
        /// Character-per-inch cache of boxed floats keyed by font name plus integer size. Entries
        /// are only ever added.
        /// </summary>
        private static readonly Hashtable _charSpaceDict = new Hashtable();
        /// <summary>
        /// Tolerance shared by all Approx comparisons.
        /// </summary>
        private static readonly float threshold = 0.00001f;
        #endregion
    }
}
