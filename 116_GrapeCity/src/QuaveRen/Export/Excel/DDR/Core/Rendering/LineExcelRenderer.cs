/*
 * Draws a line report item as a line on its range. The item's default border style, color and
 * width set the line's look. The signs of the item's width and height decide whether the line runs
 * the other diagonal.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	internal class LineExcelRenderer : BaseExcelRenderer
	{
		private const string TransparentStyleString = "Transparent";
		private const string NoneStyleString = "None";

		protected override void RenderImplementation(ExcelRenderingContext context, SheetRenderingContext sheetContext,
			IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			var line = layoutArea.ReportItem as ILine;
			if (line != null)
			{
				var style = line.Style.DefaultBorderStyle;
				var isTransparent = string.Equals(style, TransparentStyleString, StringComparison.InvariantCultureIgnoreCase);
				var isNone = string.Equals(style, NoneStyleString, StringComparison.InvariantCultureIgnoreCase);
				// Opposite signs flip the line. For example, width 1in and height -1in give 1 ==
				// -(-1), which is true. Zero on both sides also gives true.
				var reverseHorizontally = Math.Sign(line.Width.ToTwips()) == -Math.Sign(line.Height.ToTwips());
				// An empty color, or a style of Transparent or None compared without case, draws
				// the line in a transparent color.
				var color = string.IsNullOrEmpty(line.Style.DefaultBorderColor) || isTransparent || isNone
					? Color.Transparent
					: line.Style.DefaultBorderColor.ToColor();
				var styleValue = ConvertLineStyle(style);
				var widthInPoints = line.Style.DefaultBorderWidth.ToPoints();
				// Unlike the checks above, this comparison is case-sensitive, so only exactly
				// "Double" sets the flag.
				int double_underline = style == "Double" ? 1 : 0;
				renderingArea.Range.SetLine(color, styleValue, 2, widthInPoints, reverseHorizontally, double_underline);
			}
		}

		private static int ConvertLineStyle(string lineStyleString)
		{
			// An empty style and a resolved value of 5 both return 0, so SetLine treats them
			// alike.
			if (string.IsNullOrEmpty(lineStyleString))
				return 0; // not defined
			var value = (int)StyleTransformer.ResolveLineStyle(LineStyle.Solid, lineStyleString);
			return value == 5 ? 0 : value; // 5 - default value - continuous
		}
	}
}
