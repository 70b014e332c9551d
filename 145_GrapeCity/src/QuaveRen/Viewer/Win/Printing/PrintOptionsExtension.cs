/*
 * Copies print settings in both directions between the extensibility PrintOptions and the viewer's
 * PageSetupModel, so a page-setup model can be filled from options and the edited result written
 * back. Enum values are translated case by case. Margins are converted between inches and
 * millimeters when the model's paper size is metric. The watermark is copied through its own pair
 * of LoadTo and LoadFrom methods, and building its font falls back through several styles because
 * a family may not support every style.
 */
using System;
using System.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	internal static class PrintOptionsExtension
	{
		/// <summary>
		/// Inches in one millimeter; dividing an inch value by it gives millimeters, e.g. 1 /
		/// 0.03937008 ≈ 25.4.
		/// </summary>
		private const float InchesPerMillimeter = 0.03937008f;

		/// <summary>
		/// Writes the options into the model. The model's paper size units are read before the
		/// margins are set, so the paper size must already be in the model for the margins to end
		/// up in the right unit.
		/// </summary>
		public static void LoadTo(this QuaveRen.Extensibility.Printing.PrintOptions printOptions, PageSetupModel pageSetupModel)
		{
			pageSetupModel.LayoutSettings.IsAutoRotatePages = printOptions.AutoRotate;
			switch (printOptions.PageOrder)
			{
				case QuaveRen.Extensibility.Printing.PageOrder.Horizontal:
					pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Horizontal;
					break;
				case QuaveRen.Extensibility.Printing.PageOrder.HorizontalReversed:
					pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.HorizontalReversed;
					break;
				case QuaveRen.Extensibility.Printing.PageOrder.Vertical:
					pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Vertical;
					break;
				case QuaveRen.Extensibility.Printing.PageOrder.VerticalReversed:
					pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.VerticalReversed;
					break;
				// Unknown page orders fall back to Vertical. LoadFrom uses the same default, so
				// each listed value survives a round trip unchanged.
				default:
					pageSetupModel.LayoutSettings.PagesOrder = PagesOrder.Vertical;
					break;
			}
			switch (printOptions.PageScaling)
			{
				case QuaveRen.Extensibility.Printing.PageScaling.Booklet:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.Booklet;
					break;
				case QuaveRen.Extensibility.Printing.PageScaling.FitToPrintableArea:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.FitToPrintableArea;
					break;
				case QuaveRen.Extensibility.Printing.PageScaling.MultiplePages:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.MultiplePages;
					break;
				case QuaveRen.Extensibility.Printing.PageScaling.None:
                    pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.None;
					break;
				case QuaveRen.Extensibility.Printing.PageScaling.ShrinkToPrintableArea:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.ShrinkToPrintableArea;
					break;
				// Unrecognized scaling values become None, as they do in LoadFrom.
				default:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.None;
					break;
			}
			// Options hold margins in inches and a metric model wants millimeters, so a 0.5 inch
			// margin becomes about 12.7.
			if(pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
				pageSetupModel.PageSettings.Margins = new Margin(printOptions.Margin.Left / InchesPerMillimeter, printOptions.Margin.Right / InchesPerMillimeter, printOptions.Margin.Top / InchesPerMillimeter, printOptions.Margin.Bottom / InchesPerMillimeter);
			else
                pageSetupModel.PageSettings.Margins = new Margin(printOptions.Margin.Left, printOptions.Margin.Right, printOptions.Margin.Top, printOptions.Margin.Bottom);
			pageSetupModel.LayoutSettings.PagesPerSheet = printOptions.PagesPerSheet;
			pageSetupModel.LayoutSettings.IsPrintPageBorder = printOptions.PrintPageBorder;
			// The watermark is written into the model's existing watermark object, which is not
			// replaced.
			printOptions.Watermark.LoadTo(pageSetupModel.Watermark);
		}

		/// <summary>
		/// Reads the model back into the same options instance and returns that instance, so the
		/// call can be chained.
		/// </summary>
		public static QuaveRen.Extensibility.Printing.PrintOptions LoadFrom(this QuaveRen.Extensibility.Printing.PrintOptions printOptions, PageSetupModel pageSetupModel)
		{
			printOptions.AutoRotate = pageSetupModel.LayoutSettings.IsAutoRotatePages;
			switch (pageSetupModel.LayoutSettings.PagesOrder)
			{
				case PagesOrder.Horizontal:
					printOptions.PageOrder = QuaveRen.Extensibility.Printing.PageOrder.Horizontal;
					break;
				case PagesOrder.HorizontalReversed:
					printOptions.PageOrder = QuaveRen.Extensibility.Printing.PageOrder.HorizontalReversed;
					break;
				case PagesOrder.Vertical:
					printOptions.PageOrder = QuaveRen.Extensibility.Printing.PageOrder.Vertical;
					break;
				case PagesOrder.VerticalReversed:
					printOptions.PageOrder = QuaveRen.Extensibility.Printing.PageOrder.VerticalReversed;
					break;
				default:
					printOptions.PageOrder = QuaveRen.Extensibility.Printing.PageOrder.Vertical;
					break;
			}
			switch (pageSetupModel.LayoutSettings.PageScaling)
			{
				case PageScalingMode.Booklet:
					printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.Booklet;
					break;
				case PageScalingMode.FitToPrintableArea:
					printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.FitToPrintableArea;
					break;
				case PageScalingMode.MultiplePages:
					printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.MultiplePages;
					break;
				case PageScalingMode.None:
					printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.None;
					break;
				case PageScalingMode.ShrinkToPrintableArea:
					printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.ShrinkToPrintableArea;
					break;
				default:
					printOptions.PageScaling = QuaveRen.Extensibility.Printing.PageScaling.None;
					break;
			}
			// Reverse of the conversion in LoadTo: millimeters times InchesPerMillimeter gives
			// inches, so 25.4 mm becomes about 1.0.
			if(pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
				printOptions.Margin = new QuaveRen.Extensibility.Printing.Margin(pageSetupModel.PageSettings.Margins.Left * InchesPerMillimeter, pageSetupModel.PageSettings.Margins.Right * InchesPerMillimeter, pageSetupModel.PageSettings.Margins.Top * InchesPerMillimeter, pageSetupModel.PageSettings.Margins.Bottom * InchesPerMillimeter);
			else
                printOptions.Margin = new QuaveRen.Extensibility.Printing.Margin(pageSetupModel.PageSettings.Margins.Left, pageSetupModel.PageSettings.Margins.Right, pageSetupModel.PageSettings.Margins.Top, pageSetupModel.PageSettings.Margins.Bottom);
			printOptions.PagesPerSheet = pageSetupModel.LayoutSettings.PagesPerSheet;
			printOptions.PrintPageBorder = pageSetupModel.LayoutSettings.IsPrintPageBorder;
			// A fresh WatermarkOptions is filled, so the font on the previous watermark is not
			// carried over. If the font can't be built, the new object's own font stays.
			printOptions.Watermark = new QuaveRen.Extensibility.Printing.WatermarkOptions().LoadFrom(pageSetupModel.Watermark);
			return printOptions;
		}


		/// <summary>
		/// The font is replaced only when the model names a family and its size differs from zero
		/// by more than 0.1. Otherwise the watermark keeps its current font.
		/// </summary>
		public static QuaveRen.Extensibility.Printing.WatermarkOptions LoadFrom(this QuaveRen.Extensibility.Printing.WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
		{
			watermark.Title = watermarkModel.Text;
			if (!string.IsNullOrEmpty(watermarkModel.FontFamily) && Math.Abs(watermarkModel.FontSize - 0) > 0.1)
			{
				watermark.Font = CreateWatermarkFont(watermarkModel) ?? watermark.Font;
			}
			// Colors cross between the two color types through their packed ARGB integer, which
			// keeps alpha as well as RGB.
			watermark.Color = System.Drawing.Color.FromArgb(watermarkModel.TextColor.ToArgb());
			watermark.Angle = watermarkModel.Angle;
			return watermark;
		}

		/// <summary>
		/// Styles tried in this order when building the watermark font.
		/// </summary>
		private static readonly FontStyle[] WatermarkFontStyles = new FontStyle[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic };

		/// <summary>
		/// GDI+ throws ArgumentException when a font can't be made with the requested style, so
		/// each style is tried in turn and the first one that works is returned. If every attempt
		/// throws, the result is null and the caller keeps its existing font.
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
					continue;
				}
			}
			return null;
		}

		public static void LoadTo(this QuaveRen.Extensibility.Printing.WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
		{
			watermarkModel.Text = watermark.Title;
			// Same guard as in LoadFrom: the model's font is left alone unless the font has a
			// family name and a size away from zero. The size is passed on in points.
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
