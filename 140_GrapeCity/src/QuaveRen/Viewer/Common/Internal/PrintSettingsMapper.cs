/*
 * Copies print settings both ways between PrintOptions and PageSetupModel. LoadTo pushes option
 * values into the model, and LoadFrom pulls them back into the same PrintOptions and returns it.
 * Each enum is translated by a switch whose pairs mirror those of the other direction, and unknown
 * values fall back to Vertical order and no scaling. Margins are converted between inches and
 * millimetres when the model's paper is metric. Watermark settings travel through their own LoadTo
 * and LoadFrom pair, with CreateWatermarkFont rebuilding a font from a family name and size.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.Viewer.Common.Model.PageSetup;
using DrawingColor = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// The PageSetup extensions.
	/// </summary>
	internal static class PrintSettingsMapper
	{
		#region PrintOptions

		/// <summary>
		/// Loads the settings to the given PageSetupModel.
		/// </summary>
		/// <param name="printOptions">An instance of the PrintOptions object.</param>
		/// <param name="pageSetupModel">An instance of the PageSetupModel object.</param>
		public static void LoadTo(this PrintOptions printOptions, PageSetupModel pageSetupModel)
		{
			var layoutSettingsModel = pageSetupModel.LayoutSettings;

			layoutSettingsModel.IsAutoRotatePages = printOptions.AutoRotate;

			// Unknown PageOrder values fall back to Vertical, the same default that LoadFrom uses
			// in the other direction.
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
					layoutSettingsModel.PagesOrder = PagesOrder.Vertical;
					break;
			}

			switch (printOptions.PageScaling)
			{
				// AdjustTo corresponds to Booklet here and Booklet maps back to AdjustTo in
				// LoadFrom, so the two switches must be changed together.
				case PageScaling.AdjustTo:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.Booklet;
					break;
				case PageScaling.FitTo:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.FitToPrintableArea;
					break;
				case PageScaling.LayoutTo:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.MultiplePages;
					break;
				case PageScaling.None:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.None;
					break;
				case PageScaling.Shrink:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.ShrinkToPrintableArea;
					break;
				default:
					pageSetupModel.LayoutSettings.PageScaling = PageScalingMode.None;
					break;
			}

			// 0.03937008 is inches per millimetre, so dividing turns a margin of 1 into about
			// 25.4; non-metric paper copies the values unchanged.
			if (pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
			{
				pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(
					printOptions.Margin.Left / 0.03937008f,
					printOptions.Margin.Right / 0.03937008f,
					printOptions.Margin.Top / 0.03937008f,
					printOptions.Margin.Bottom / 0.03937008f);
			}
			else
			{
				pageSetupModel.PageSettings.Margins = new GrapeCity.Viewer.Common.Margin(
					printOptions.Margin.Left, printOptions.Margin.Right,
					printOptions.Margin.Top, printOptions.Margin.Bottom);
			}

			pageSetupModel.LayoutSettings.PagesPerSheet = printOptions.PagesPerSheet;

			pageSetupModel.LayoutSettings.IsPrintPageBorder = printOptions.PrintPageBorder;

			// The watermark is written into the model's existing Watermark object rather than
			// replacing it.
			printOptions.Watermark.LoadTo(pageSetupModel.Watermark);
		}

		/// <summary>
		/// Loads the settings from the given PageSetupModel.
		/// </summary>
		/// <param name="printOptions">An instance of the PrintOptions object.</param>
		/// <param name="pageSetupModel">An instance of the PageSetupModel object.</param>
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
					printOptions.PageScaling = PageScaling.AdjustTo;
					break;
				case PageScalingMode.FitToPrintableArea:
					printOptions.PageScaling = PageScaling.FitTo;
					break;
				case PageScalingMode.MultiplePages:
					printOptions.PageScaling = PageScaling.LayoutTo;
					break;
				case PageScalingMode.None:
					printOptions.PageScaling = PageScaling.None;
					break;
				case PageScalingMode.ShrinkToPrintableArea:
					printOptions.PageScaling = PageScaling.Shrink;
					break;
				default:
					printOptions.PageScaling = PageScaling.None;
					break;
			}

			// Inverse of the conversion in LoadTo: a model margin of 25.4 becomes about 1.0.
			if (pageSetupModel.PageSettings.PaperSize.Units == PaperSizeUnit.Metric)
			{
				printOptions.Margin = new Margin(
					pageSetupModel.PageSettings.Margins.Left * 0.03937008f,
					pageSetupModel.PageSettings.Margins.Right * 0.03937008f,
					pageSetupModel.PageSettings.Margins.Top * 0.03937008f,
					pageSetupModel.PageSettings.Margins.Bottom * 0.03937008f);
			}
			else
			{
				printOptions.Margin = new Margin(
					pageSetupModel.PageSettings.Margins.Left,
					pageSetupModel.PageSettings.Margins.Right,
					pageSetupModel.PageSettings.Margins.Top,
					pageSetupModel.PageSettings.Margins.Bottom);
			}

			printOptions.PagesPerSheet = pageSetupModel.LayoutSettings.PagesPerSheet;

			printOptions.PrintPageBorder = pageSetupModel.LayoutSettings.IsPrintPageBorder;

			// Unlike LoadTo, this builds a fresh WatermarkOptions, so fields the model does not
			// carry take the new object's values.
			printOptions.Watermark = new WatermarkOptions().LoadFrom(pageSetupModel.Watermark);

			// Returns the instance it was given so calls can be chained.
			return printOptions;
		}

		/// <summary>
		/// Loads the settings from the given WatermarkSettingsModel.
		/// </summary>
		/// <param name="watermark">An instance of the WatermarkOptions object.</param>
		/// <param name="watermarkModel">An instance of the WatermarkSettingsModel object.</param>
		public static WatermarkOptions LoadFrom(this WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
		{
			watermark.Title = watermarkModel.Text;

			// Font and colour are taken only when the model names a font family; otherwise the
			// watermark keeps its current ones.
			if (!string.IsNullOrEmpty(watermarkModel.FontFamily))
			{
				// A size within 0.1 of zero leaves the current font in place, though the colour is
				// still copied.
				if (Math.Abs(watermarkModel.FontSize - 0.0f) > 0.1)
				{
					watermark.Font = CreateWatermarkFont(watermarkModel);
				}
				watermark.Color = DrawingColor.FromArgb(watermarkModel.TextColor.ToArgb());
			}

			watermark.Angle = watermarkModel.Angle;
			watermark.DrawOver = watermarkModel.DrawOver;

			return watermark;
		}

		/// <summary>
		/// Fallback order for CreateWatermarkFont: the first style the Font constructor accepts is
		/// used.
		/// </summary>
		private static readonly System.Drawing.FontStyle[] WatermarkFontStyles = new[] { System.Drawing.FontStyle.Regular, System.Drawing.FontStyle.Bold, System.Drawing.FontStyle.Italic, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic };

		private static Font CreateWatermarkFont(WatermarkSettingsModel watermarkModel)
		{
			foreach (System.Drawing.FontStyle style in WatermarkFontStyles)
			{
				try
				{
					// The System.Drawing style is cast by numeric value. A style that makes the
					// constructor throw ArgumentException is skipped, and if all four fail the
					// method returns null, which LoadFrom stores as the watermark font.
					return new Font(watermarkModel.FontFamily, watermarkModel.FontSize, (FontStyle)style);
				}
				catch (ArgumentException) { }
			}
			return null;
		}

		/// <summary>
		/// Loads the settings from the given WatermarkOptions.
		/// </summary>
		/// <param name="watermark">An instance of the WatermarkOptions object.</param>
		/// <param name="watermarkModel">An instance of the WatermarkSettingsModel object.</param>
		public static void LoadTo(this WatermarkOptions watermark, WatermarkSettingsModel watermarkModel)
		{
			watermarkModel.Text = watermark.Title;

			// watermark.Font is dereferenced without a check, so it must be non-null; an empty
			// name leaves the model's font and colour unchanged.
			if (!string.IsNullOrEmpty(watermark.Font.Name))
			{
				// Family and size are written together only for a non-zero size, matching the
				// check that LoadFrom applies when reading them back.
				if (Math.Abs(watermark.Font.SizeInPoints - 0.0f) > 0.1)
				{
					watermarkModel.FontFamily = watermark.Font.Name;
					watermarkModel.FontSize = watermark.Font.SizeInPoints;
				}
				watermarkModel.TextColor = GrapeCity.Viewer.Common.Color.FromArgb(watermark.Color.ToArgb());
			}
			watermarkModel.Angle = watermark.Angle;
			watermarkModel.DrawOver = watermark.DrawOver;
		}

		#endregion PrintOptions
	}
}
