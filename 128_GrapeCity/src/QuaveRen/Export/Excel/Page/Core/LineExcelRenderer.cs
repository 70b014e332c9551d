/*
 * Draws a line report item into an Excel range. It reads the border style, color and width from
 * the item's style and derives the line's direction from the signs of its width and height. An
 * empty, Transparent or None style gives a transparent color.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	using Export.Excel.Page.ExcelTemplateGenerator;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using RenderingAreas;
	using System;

	sealed class LineExcelRenderer : ReportItemExcelRenderer
	{
		private const string TransparentStyleString = "Transparent";

		private const string NoneStyleString = "None";
    
		public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
		{
			var item = reportItem as ILine;
			if (item == null)
			{
				return;
			}
			var lineStyleString = item.Style.DefaultBorderStyle;
			var transparent = string.Compare(lineStyleString, TransparentStyleString, StringComparison.InvariantCultureIgnoreCase) == 0;
			var none = string.Compare(lineStyleString, NoneStyleString, StringComparison.InvariantCultureIgnoreCase) == 0;

			// Only the signs matter: a zero width means a vertical line and a zero height a
			// horizontal one.
			var oppositeDirectionX = Math.Sign(item.Width.ToTwips());
			var oppositeDirectionY = Math.Sign(item.Height.ToTwips());

			var color = string.IsNullOrEmpty(item.Style.DefaultBorderColor) ||
			       transparent || none
				       ? System.Drawing.Color.Transparent
				       : item.Style.DefaultBorderColor.ToColor();
			int lineStyle = ConvertLineStyle(lineStyleString);
			var lineWidth = item.Style.DefaultBorderWidth.ToPoints();
			// The diagonal flag is set when the signs are opposite. For example, width +1 with
			// height −1 makes 1 == −(−1) true; two zero signs also satisfy it.
			componentRenderingArea.Range.SetLine(color, lineStyle, 0, 
				lineWidth, oppositeDirectionX == -oppositeDirectionY, oppositeDirectionX == 0, oppositeDirectionY == 0, true, false);
		}

		/// <summary>
		/// Maps a border style name to an integer line style. Empty names, and any parsed value of
		/// 5, give 0.
		/// </summary>
		private static int ConvertLineStyle(string lineStyleString)
		{
			// Only the exact string None is remapped here, while Render compares ignoring case.
			if (lineStyleString == NoneStyleString)
			{
				lineStyleString = TransparentStyleString;
			}

			if (string.IsNullOrEmpty(lineStyleString))
			{
				return 0;
			}
			LineStyle parsedLineStyle;
			// The additional style table is checked first, then the LineStyle enum by exact name.
			// Unknown names fall back to the enum default.
			if (!ExcelTemplateGenerator.StyleTransformer.AdditionalLineStyles.TryGetValue(lineStyleString, out parsedLineStyle))
				parsedLineStyle = Enum.IsDefined(typeof(LineStyle), lineStyleString) ? (LineStyle)Enum.Parse(typeof(LineStyle), lineStyleString) : default(LineStyle);
			int lineStyle = (int)parsedLineStyle;
			if (lineStyle == 5)
			{
				return 0;
			}
			return lineStyle;
		}
	}
}
