/*
 * Copies print settings in both directions between the printing PrintOptions and the viewer's
 * PageSetupModel, including the nested watermark. LoadTo writes options into the model and
 * LoadFrom does the reverse. Both map page order and scaling member by member, falling back to
 * Vertical and None. On metric paper, margins are divided by 0.039370079 going into the model and
 * multiplied by it coming back, so a round trip restores the value up to float rounding. Watermark
 * fonts are rebuilt from family and size by trying several styles in turn.
 */
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    internal static class PrintOptionsExtension
    {
        /// <summary>
        /// The model's paper size units must be set before this call, because the margin conversion
        /// reads them.
        /// </summary>
        public static void LoadTo(this PrintOptions printOptions, PageSetupModel pageSetupModel)
        {
            pageSetupModel.LayoutSettings.IsAutoRotatePages = printOptions.AutoRotate;
            // Any value without a case here falls back to Vertical.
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
                default:
                    pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Vertical;
                    break;
            }
            // Any value without a case here falls back to None.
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
                default:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.None;
                    break;
            }
            // Example: a left margin of 1 becomes about 25.4 in the model when the paper size is
            // metric.
            if (pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
            {
                pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(printOptions.Margin.Left / 0.039370079f, printOptions.Margin.Right / 0.039370079f, printOptions.Margin.Top / 0.039370079f, printOptions.Margin.Bottom / 0.039370079f);
            }
            else
            {
                pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(printOptions.Margin.Left, printOptions.Margin.Right, printOptions.Margin.Top, printOptions.Margin.Bottom);
            }
            pageSetupModel.LayoutSettings.PagesPerSheet = printOptions.PagesPerSheet;
            pageSetupModel.LayoutSettings.IsPrintPageBorder = printOptions.PrintPageBorder;
            // Updates the model's existing watermark object in place through the overload below.
            printOptions.Watermark.LoadTo(pageSetupModel.Watermark);
        }

        /// <summary>
        /// Returns the same instance for chaining. The watermark, however, is replaced with a new
        /// WatermarkOptions rather than updated.
        /// </summary>
        public static PrintOptions LoadFrom(this PrintOptions printOptions, PageSetupModel pageSetupModel)
        {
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
            // Example: a model margin of 10 on metric paper becomes about 0.3937.
            if (pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
            {
                printOptions.Margin = new GrapeCity.QuaveRen.Extensibility.Printing.Margin(pageSetupModel.PageSettings.Margins.Left * 0.039370079f, pageSetupModel.PageSettings.Margins.Right * 0.039370079f, pageSetupModel.PageSettings.Margins.Top * 0.039370079f, pageSetupModel.PageSettings.Margins.Bottom * 0.039370079f);
            }
            else
            {
                printOptions.Margin = new GrapeCity.QuaveRen.Extensibility.Printing.Margin(pageSetupModel.PageSettings.Margins.Left, pageSetupModel.PageSettings.Margins.Right, pageSetupModel.PageSettings.Margins.Top, pageSetupModel.PageSettings.Margins.Bottom);
            }
            printOptions.PagesPerSheet = pageSetupModel.LayoutSettings.PagesPerSheet;
            printOptions.PrintPageBorder = pageSetupModel.LayoutSettings.IsPrintPageBorder;
            printOptions.Watermark = new WatermarkOptions().LoadFrom(pageSetupModel.Watermark);
            return printOptions;
        }

        /// <summary>
        /// Styles are tried in this order, so Regular is used whenever the family accepts it.
        /// </summary>
        static readonly FontStyle[] WatermarkFontStyles = new[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic };

        public static WatermarkOptions LoadFrom(this WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
        {
            watermark.Title = watermarkModel.Text;
            // The font is rebuilt only when a family name is set and the size is more than 0.1
            // away from zero. Otherwise the new options keep their default font.
            if (!string.IsNullOrEmpty(watermarkModel.FontFamily) && Math.Abs(watermarkModel.FontSize - 0) > 0.1)
            {
                // If no style is accepted, the font already on the options is kept.
                watermark.Font = CreateWatermarkFont(watermarkModel) ?? watermark.Font;
            }
            // The color is copied through its packed ARGB integer, so alpha is kept.
            watermark.Color = System.Drawing.Color.FromArgb(watermarkModel.TextColor.ToArgb());
            watermark.Angle = watermarkModel.Angle;
            return watermark;
        }

        /// <summary>
        /// Returns the first font that the System.Drawing Font constructor accepts, or null when
        /// all four styles throw ArgumentException. For example, the constructor rejects a family
        /// that lacks the requested style.
        /// </summary>
        static Font CreateWatermarkFont(WatermarkSettingsModel watermarkModel)
        {
            foreach (var watermarkFontStyle in WatermarkFontStyles)
            {
                try
                {
                    return new Font(watermarkModel.FontFamily, watermarkModel.FontSize, watermarkFontStyle);
                }
                catch(ArgumentException)
                {
                    continue;//try create another Font
                }
            }
            return null;
        }

        public static void LoadTo(this WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
        {
            watermarkModel.Text = watermark.Title;
            // watermark.Font must be non-null. The size is taken in points, which matches the
            // point unit that the Font constructor in LoadFrom uses by default, so sizes survive a
            // round trip.
            if (!string.IsNullOrEmpty(watermark.Font.FontFamily.Name) && Math.Abs(watermark.Font.SizeInPoints - 0) > 0.1)
            {
                watermarkModel.FontFamily = watermark.Font.FontFamily.Name;
                watermarkModel.FontSize = watermark.Font.SizeInPoints;
            }
            watermarkModel.TextColor = GrapeCity.Viewer.Common.Color.FromArgb(watermark.Color.ToArgb());
            watermarkModel.Angle = watermark.Angle;
        }
    }
}
