/*
 * Copies print settings in both directions between the extensibility PrintOptions and the viewer's
 * PageSetupModel. Page order and page scaling are mapped enum value by enum value, margins are
 * converted according to the paper unit, and watermark text, font, colour and angle are passed
 * through. LoadTo writes into the model, while LoadFrom fills and returns the options; each reuses
 * the watermark overloads for that part. Values without a matching case fall back to horizontal
 * order and no scaling in either direction, so a round trip does not restore them.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Margin = GrapeCity.QuaveRen.Extensibility.Printing.Margin;
using PageOrder = GrapeCity.QuaveRen.Extensibility.Printing.PageOrder;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    internal static class PrintOptionsExtension
    {
        /// <summary>
        /// Style fallbacks for watermark fonts, tried in this order until the font family accepts
        /// one.
        /// </summary>
        private static readonly FontStyle[] WatermarkFontStyles = new FontStyle[]
        {
            FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic
        };

        /// <summary>
        /// Overwrites the model's layout, margin and watermark settings from the options. The
        /// margin branch reads the model's paper units, so those must already be set before this
        /// call.
        /// </summary>
        public static void LoadTo(this PrintOptions printOptions, PageSetupModel pageSetupModel)
        {
            pageSetupModel.LayoutSettings.IsAutoRotatePages = printOptions.AutoRotate;
            // Mapped case by case instead of by numeric cast; any other value becomes Horizontal.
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
                    pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Horizontal;
                    break;
            }
            // Any scaling value without a matching case becomes None.
            switch (printOptions.PageScaling)
            {
                case QuaveRen.Extensibility.Printing.PageScaling.Booklet:
                    pageSetupModel.LayoutSettings.PageScaling = GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.Booklet;
                    break;
                case QuaveRen.Extensibility.Printing.PageScaling.FitToPrintableArea:
                    pageSetupModel.LayoutSettings.PageScaling = GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.FitToPrintableArea;
                    break;
                case QuaveRen.Extensibility.Printing.PageScaling.MultiplePages:
                    pageSetupModel.LayoutSettings.PageScaling = GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.MultiplePages;
                    break;
                case QuaveRen.Extensibility.Printing.PageScaling.None:
                    pageSetupModel.LayoutSettings.PageScaling = GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.None;
                    break;
                case QuaveRen.Extensibility.Printing.PageScaling.ShrinkToPrintableArea:
                    pageSetupModel.LayoutSettings.PageScaling = GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.ShrinkToPrintableArea;
                    break;
                default:
                    pageSetupModel.LayoutSettings.PageScaling = GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.None;
                    break;
            }

            // Option margins are treated as inches. For metric paper, each side is divided by
            // 0.03937008 inches per millimetre, so a 1 inch margin becomes about 25.4 mm. Other
            // units copy the values unchanged.
            if(pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
                pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(printOptions.Margin.Left / 0.03937008f,
                                                                  printOptions.Margin.Right / 0.03937008f,
                                                                  printOptions.Margin.Top / 0.03937008f,
                                                                  printOptions.Margin.Bottom / 0.03937008f);
            else
                pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(printOptions.Margin.Left, printOptions.Margin.Right, printOptions.Margin.Top, printOptions.Margin.Bottom);

            pageSetupModel.LayoutSettings.PagesPerSheet = printOptions.PagesPerSheet;
            pageSetupModel.LayoutSettings.IsPrintPageBorder = printOptions.PrintPageBorder;
            // Watermark settings are written into the model's existing watermark object, not a new
            // one.
            printOptions.Watermark.LoadTo(pageSetupModel.Watermark);
        }

        /// <summary>
        /// Reads every supported setting from the model into the given options and returns the same
        /// instance so the call can be chained.
        /// </summary>
        public static PrintOptions LoadFrom(this PrintOptions printOptions, PageSetupModel pageSetupModel)
        {
            printOptions.AutoRotate = pageSetupModel.LayoutSettings.IsAutoRotatePages;
            switch (pageSetupModel.LayoutSettings.PagesOrder)
            {
                case GrapeCity.Viewer.Common.Model.PageSetup.PagesOrder.Horizontal:
                    printOptions.PageOrder = PageOrder.Horizontal;
                    break;
                case GrapeCity.Viewer.Common.Model.PageSetup.PagesOrder.HorizontalReversed:
                    printOptions.PageOrder = PageOrder.HorizontalReversed;
                    break;
                case GrapeCity.Viewer.Common.Model.PageSetup.PagesOrder.Vertical:
                    printOptions.PageOrder = PageOrder.Vertical;
                    break;
                case GrapeCity.Viewer.Common.Model.PageSetup.PagesOrder.VerticalReversed:
                    printOptions.PageOrder = PageOrder.VerticalReversed;
                    break;
                default:
                    printOptions.PageOrder = PageOrder.Horizontal;
                    break;
            }
            switch (pageSetupModel.LayoutSettings.PageScaling)
            {
                case GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.Booklet:
                    printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.Booklet;
                    break;
                case GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.FitToPrintableArea:
                    printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.FitToPrintableArea;
                    break;
                case GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.MultiplePages:
                    printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.MultiplePages;
                    break;
                case GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.None:
                    printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.None;
                    break;
                case GrapeCity.Viewer.Common.Model.PageSetup.PageScalingMode.ShrinkToPrintableArea:
                    printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.ShrinkToPrintableArea;
                    break;
                default:
                    printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.None;
                    break;
            }
            // Inverse of the conversion in LoadTo: metric margins in millimetres are multiplied by
            // 0.03937008, so 25.4 mm becomes 1 inch. Other units copy through.
            if (pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
                printOptions.Margin = new Margin(pageSetupModel.PageSettings.Margins.Left * 0.03937008f,
                                                 pageSetupModel.PageSettings.Margins.Right * 0.03937008f,
                                                 pageSetupModel.PageSettings.Margins.Top * 0.03937008f,
                                                 pageSetupModel.PageSettings.Margins.Bottom * 0.03937008f);
            else
                printOptions.Margin = new Margin(pageSetupModel.PageSettings.Margins.Left,
                                                 pageSetupModel.PageSettings.Margins.Right,
                                                 pageSetupModel.PageSettings.Margins.Top,
                                                 pageSetupModel.PageSettings.Margins.Bottom);

            printOptions.PagesPerSheet = pageSetupModel.LayoutSettings.PagesPerSheet;
            printOptions.PrintPageBorder = pageSetupModel.LayoutSettings.IsPrintPageBorder;
            // A fresh WatermarkOptions replaces the existing one, so any watermark field not
            // copied from the model starts from whatever a new instance holds.
            printOptions.Watermark = new WatermarkOptions().LoadFrom(pageSetupModel.Watermark);

            return printOptions;
        }

        /// <summary>
        /// Copies the model's watermark into the options. The font is replaced only when the model
        /// names a family and gives a size not within 0.1 of zero. It also stays as it was if no
        /// style of that family can be created.
        /// </summary>
        public static WatermarkOptions LoadFrom(this WatermarkOptions watermark,
                                                  WatermarkSettingsModel watermarkModel)
        {
            watermark.Title = watermarkModel.Text;
            if(!string.IsNullOrEmpty(watermarkModel.FontFamily))
                if(Math.Abs(watermarkModel.FontSize - 0) > 0.1)
                    watermark.Font = CreateWatermarkFont(watermarkModel) ?? watermark.Font;
            // Colour passes through its packed ARGB value, keeping alpha.
            watermark.Color = System.Drawing.Color.FromArgb(watermarkModel.TextColor.ToArgb());
            watermark.Angle = watermarkModel.Angle;
            return watermark;
        }

        /// <summary>
        /// Creates the font in the first style the family supports. The Font constructor throws
        /// ArgumentException when a family lacks a style, so a bold-only family fails with Regular
        /// and succeeds with Bold. Returns null when all four styles fail.
        /// </summary>
        private static Font CreateWatermarkFont(WatermarkSettingsModel watermarkModel)
        {
            foreach (var style in WatermarkFontStyles)
            {
                try
                {
                    return new Font(watermarkModel.FontFamily, watermarkModel.FontSize, style);
                }
                catch (ArgumentException)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the options' watermark into the model. The model's font family and size change
        /// only together, and only when the font has a name and a size not within 0.1 of zero
        /// points; otherwise the model keeps its previous font.
        /// </summary>
        public static void LoadTo(this WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
        {
            watermarkModel.Text = watermark.Title;
            if(!string.IsNullOrEmpty(watermark.Font.FontFamily.Name))
                if(Math.Abs(watermark.Font.SizeInPoints - 0) > 0.1)
                {
                    watermarkModel.FontFamily = watermark.Font.FontFamily.Name;
                    watermarkModel.FontSize = watermark.Font.SizeInPoints;
                }
            // Colour crosses between the two colour types as a packed ARGB integer.
            watermarkModel.TextColor = GrapeCity.Viewer.Common.Color.FromArgb(watermark.Color.ToArgb());
            watermarkModel.Angle = watermark.Angle;
        }
    }
}
