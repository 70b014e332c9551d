/*
 * Converts a line report item on a canvas into a Word VML line, taking its box from the canvas
 * item's relative position and size and its stroke from the item's default border style, color and
 * width.
 */
using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Vml;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class LineRenderer
	{
		/// <summary>
		/// Positions the shape by its bounding box; the endpoints themselves go in From and To.
		/// </summary>
		const string StyleTemplate = "position:absolute;left:{0};top:{1};width:{2};height:{3};mso-wrap-style:square";

		public static OpenXmlElement Render(CanvasItem item)
		{
			var reportItem = item.ReportItem;
			var style = reportItem.Style;
			if (!(reportItem is ILine line))
			{
				throw new ArgumentException("ReportItem is not an ILine");
			}
			var rc = new Rectangle(item.RelativeLeft, item.RelativeTop, item.RelativeWidth, item.RelativeHeight);
			var xStart = rc.Left;
			var yStart = rc.Top;
			var xEnd = rc.Right;
			var yEnd = rc.Bottom;
			// A negative height means the line rises, so the y ends swap: a box with top 10 and
			// bottom 50 draws from y=50 to y=10.
			if (line.Height.ToPoints() < 0)
			{
				var top = yStart;
				yStart = yEnd;
				yEnd = top;
			}
			// Likewise, a negative width swaps the x ends so the line runs right to left.
			if (line.Width.ToPoints() < 0)
			{
				var left = xStart;
				xStart = xEnd;
				xEnd = left;
			}
			var dashStyle = DocxTypes.GetDashStyle(style.DefaultBorderStyle);
			var opacity = DocxTypes.GetOpacity(dashStyle);
			// Stroked is false when no border style is set.
			var vmlLine = new Line(new Stroke { DashStyle = dashStyle, Opacity = opacity })
			{
				From = $"{xStart.ToString(CultureInfo.InvariantCulture)}pt,{yStart.ToString(CultureInfo.InvariantCulture)}pt",
				To = $"{xEnd.ToString(CultureInfo.InvariantCulture)}pt,{yEnd.ToString(CultureInfo.InvariantCulture)}pt",
				Style = string.Format(StyleTemplate, rc.Left, rc.Top, rc.Width, rc.Height),
				StrokeColor = DocxTypes.SharpHexColor(style.DefaultBorderColor),
				StrokeWeight = style.DefaultBorderWidth.ToPointsString(),
				Stroked = style.DefaultBorderStyle != null
			};
			return vmlLine;
		}
	}
}
