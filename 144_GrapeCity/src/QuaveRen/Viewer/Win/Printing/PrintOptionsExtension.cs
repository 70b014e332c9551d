/*
 * Copies print settings in both directions between PrintOptions with its WatermarkOptions and the
 * viewer's PageSetupModel with its WatermarkSettingsModel. LoadTo fills the model from the
 * options, and LoadFrom writes the model back into the options; each hands the watermark part to
 * the matching watermark overload. Enum values are mapped case by case, and unrecognised values
 * fall back to Vertical order and no scaling. Margins are scaled by 0.03937008 when the model's
 * paper size is metric, so the model's paper size units need to be set before either call.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    using System;
    using System.Drawing.Printing;
    using System.Drawing;
    using System.Linq;
    using GrapeCity.QuaveRen.Extensibility.Printing;
    using GrapeCity.QuaveRen.Viewer.Win.Rdf;
    using System.Drawing.Drawing2D;
    using GrapeCity.Viewer.Common.Model.PageSetup;
    using GrapeCity.Viewer.Common;

    internal static class PrintOptionsExtension
    {
        /// <summary>
        /// Load settings from <see cref="GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions"/> to <see cref="PageSetupModel"/>
        /// </summary>
        /// <param name="printOptions"><see cref="PrintOptions"/> instance</param>
        /// <param name="pageSetupModel"><see cref="PageSetupModel"/> model</param>
        public static void LoadTo(this PrintOptions printOptions, PageSetupModel pageSetupModel)
        {
            pageSetupModel.LayoutSettings.IsAutoRotatePages = printOptions.AutoRotate;

            switch (printOptions.PageOrder)
            {
                case PageOrder.Horizontal:
                    pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Horizontal;
                    break;
                case PageOrder.HorizontalReversed:
                    pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.HorizontalReversed;
                    break;
                case PageOrder.Vertical:
                    pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Vertical;
                    break;
                case PageOrder.VerticalReversed:
                    pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.VerticalReversed;
                    break;
                // Any PageOrder value outside the four listed ones is stored as Vertical, so such
                // a value does not survive a round trip.
                default:
                    pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Vertical;
                    break;
            }

            switch (printOptions.PageScaling)
            {
                case PageScaling.Booklet:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.Booklet;
                    break;
                case PageScaling.FitToPrintableArea:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.FitToPrintableArea;
                    break;
                case PageScaling.MultiplePages:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.MultiplePages;
                    break;
                case PageScaling.None:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.None;
                    break;
                case PageScaling.ShrinkToPrintableArea:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.ShrinkToPrintableArea;
                    break;
                // Unlisted scaling values become None, the same fallback LoadFrom uses in the
                // opposite direction.
                default:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.None;
                    break;
            }

            // The branch depends on the model's paper size units, not on the options, so the
            // model's paper size must already be set; otherwise the margins land in the wrong
            // scale.
            if (pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
            {
                // Divides each margin by 0.03937008, so a margin of 0.5 becomes about 12.7, and
                // LoadFrom multiplies by the same factor to return 0.5. Arguments go Left, Right,
                // Top, Bottom.
                pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(
                    printOptions.Margin.Left / 0.03937008f,
                    printOptions.Margin.Right / 0.03937008f,
                    printOptions.Margin.Top / 0.03937008f,
                    printOptions.Margin.Bottom / 0.03937008f);
            }
            else
            {
                pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(
                    printOptions.Margin.Left,
                    printOptions.Margin.Right,
                    printOptions.Margin.Top,
                    printOptions.Margin.Bottom);
            }

            pageSetupModel.LayoutSettings.PagesPerSheet = printOptions.PagesPerSheet;
            pageSetupModel.LayoutSettings.IsPrintPageBorder = printOptions.PrintPageBorder;

            // The watermark is written into the model's existing watermark object rather than
            // replacing it.
            printOptions.Watermark.LoadTo(pageSetupModel.Watermark);
        }

        /// <summary>
        /// Set settings from <see cref="PageSetupModel"/> to <see cref="GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions"/>
        /// </summary>
        /// <param name="printOptions"><see cref="PrintOptions"/> instance </param>
        /// <param name="pageSetupModel"><see cref="PageSetupModel"/> model</param>
        public static PrintOptions LoadFrom(this PrintOptions printOptions, PageSetupModel  pageSetupModel)
        {
            // Mirror of LoadTo: the same fields are read back from the model with the enum
            // mappings reversed.
            printOptions.AutoRotate = pageSetupModel.LayoutSettings.IsAutoRotatePages;
            switch (pageSetupModel.LayoutSettings.PagesOrder)
            {
                case PagesOrder.Horizontal:
                    printOptions.PageOrder = PageOrder.Horizontal;
                    break;
                case PagesOrder.HorizontalReversed:
                    printOptions.PageOrder = PageOrder.HorizontalReversed;
                    break;
                case PagesOrder.Vertical:
                    printOptions.PageOrder = PageOrder.Vertical;
                    break;
                case PagesOrder.VerticalReversed:
                    printOptions.PageOrder = PageOrder.VerticalReversed;
                    break;
                default:
                    printOptions.PageOrder = PageOrder.Vertical;
                    break;
            }
            switch (pageSetupModel.LayoutSettings.PageScaling)
            {
                case PageScalingMode.Booklet:
                    printOptions.PageScaling = PageScaling.Booklet;
                    break;
                case PageScalingMode.FitToPrintableArea:
                    printOptions.PageScaling = PageScaling.FitToPrintableArea;
                    break;
                case PageScalingMode.MultiplePages:
                    printOptions.PageScaling = PageScaling.MultiplePages;
                    break;
                case PageScalingMode.None:
                    printOptions.PageScaling = PageScaling.None;
                    break;
                case PageScalingMode.ShrinkToPrintableArea:
                    printOptions.PageScaling = PageScaling.ShrinkToPrintableArea;
                    break;
                default:
                    printOptions.PageScaling = PageScaling.None;
                    break;
            }

            // This is again keyed to the model's units. Metric margins are multiplied by
            // 0.03937008, so 25.4 becomes about 1, undoing the division done in LoadTo.
            if (pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
            {
                printOptions.Margin = new GrapeCity.QuaveRen.Extensibility.Printing.Margin(
                    pageSetupModel.PageSettings.Margins.Left * 0.03937008f,
                    pageSetupModel.PageSettings.Margins.Right * 0.03937008f,
                    pageSetupModel.PageSettings.Margins.Top * 0.03937008f,
                    pageSetupModel.PageSettings.Margins.Bottom * 0.03937008f);
            }
            else
            {
                printOptions.Margin = new GrapeCity.QuaveRen.Extensibility.Printing.Margin(
                    pageSetupModel.PageSettings.Margins.Left,
                    pageSetupModel.PageSettings.Margins.Right,
                    pageSetupModel.PageSettings.Margins.Top,
                    pageSetupModel.PageSettings.Margins.Bottom);
            }

            printOptions.PagesPerSheet = pageSetupModel.LayoutSettings.PagesPerSheet;
            printOptions.PrintPageBorder = pageSetupModel.LayoutSettings.IsPrintPageBorder;

            // A fresh WatermarkOptions replaces the existing one, so when the model carries no
            // usable font the result keeps the new object's default font, not the previous
            // watermark's.
            printOptions.Watermark = new WatermarkOptions().LoadFrom(pageSetupModel.Watermark);

            // Returns the same instance that was passed in, already modified, so the call can be
            // chained.
            return printOptions;
        }

        /// <summary>
        /// Load settings from <see cref="WatermarkSettingsModel"/> to <see cref="WatermarkOptions"/>
        /// </summary>
        public static WatermarkOptions LoadFrom(this WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
        {
            watermark.Title = watermarkModel.Text;

            // The font is rebuilt only when a family name is set and the size differs from zero by
            // more than 0.1; a size of 0.05 leaves the current font as it is.
            if (!string.IsNullOrEmpty(watermarkModel.FontFamily) && Math.Abs(watermarkModel.FontSize - 0) > 0.1)
            {
                // If no style yields a font, the null result falls back to the font already held.
                watermark.Font = CreateWatermarkFont(watermarkModel) ?? watermark.Font;
            }
            // Colour crosses between the two colour types through its packed ARGB integer, which
            // keeps alpha as well as red, green and blue.
            watermark.Color = System.Drawing.Color.FromArgb(watermarkModel.TextColor.ToArgb());
            watermark.Angle = watermarkModel.Angle;
            return watermark;
        }

        /// <summary>
        /// Styles are tried in this order when building a watermark font; the first one the family
        /// accepts is used.
        /// </summary>
        static readonly FontStyle[] WatermarkFontStyles = new[]
        {
            FontStyle.Regular,
            FontStyle.Bold,
            FontStyle.Italic,
            FontStyle.Bold | FontStyle.Italic
        };
        /// <summary>
        /// Returns the first font that constructs without an ArgumentException, so a family with no
        /// regular face still gets its bold or italic one. Returns null if all four fail.
        /// </summary>
        static Font CreateWatermarkFont(WatermarkSettingsModel watermarkModel)
        {
            foreach (var style in WatermarkFontStyles)
            {
                try
                {
                    return new Font(watermarkModel.FontFamily, watermarkModel.FontSize, style);
                }
                catch (ArgumentException)
                {
                    // Only ArgumentException is swallowed; any other exception from the
                    // constructor propagates to the caller.
                    continue;
                }
            }
            return null;
        }

        /// <summary>
        /// Load settings from <see cref="WatermarkOptions"/> to <see cref="WatermarkSettingsModel"/>
        /// </summary>
        public static void LoadTo(this WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
        {
            watermarkModel.Text = watermark.Title;

            // Font name and size are copied only under the same non-empty, non-zero check used by
            // LoadFrom; otherwise the model keeps its previous family and size.
            if (!string.IsNullOrEmpty(watermark.Font.FontFamily.Name) && Math.Abs(watermark.Font.SizeInPoints - 0) > 0.1)
            {
                watermarkModel.FontFamily = watermark.Font.FontFamily.Name;
                // SizeInPoints is stored, so a font defined in another unit reaches the model
                // converted to points.
                watermarkModel.FontSize = watermark.Font.SizeInPoints;
            }
            watermarkModel.TextColor = GrapeCity.Viewer.Common.Color.FromArgb(watermark.Color.ToArgb());
            watermarkModel.Angle = watermark.Angle;
        }
        
    }
}
