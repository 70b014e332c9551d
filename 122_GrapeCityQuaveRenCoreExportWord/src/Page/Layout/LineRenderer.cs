/*
 * Turns a layout item that holds a report line into a VML line element for Word output. The item's
 * relative bounds set both the shape's absolute position and its two endpoints, and the report
 * item's default border style, color and width set the stroke.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Vml;
using System;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using Rectangle = System.Drawing.Rectangle;
	internal static class LineRenderer
	{
		const string StyleTemplate =
			"position:absolute;left:{0};top:{1};width:{2};height:{3};mso-wrap-style:square";

		public static OpenXmlElement Render(LayoutItem item)
		{
			var style = item.ReportItem.Style;
			var line = item.ReportItem as ILine;
			if (line == null)
				throw new ArgumentException("ReportItem is not an ILine");
			var bounds = new Rectangle(item.RelativeLeft, item.RelativeTop, item.RelativeWidth, item.RelativeHeight);
			var x1 = bounds.Left;
			var y1 = bounds.Top;
			var x2 = bounds.Right;
			var y2 = bounds.Bottom;
			// A negative height or width on the line reverses the diagonal. For bounds (0,0,10,20)
			// with negative height, y1 becomes 20 and y2 becomes 0, so the line runs from (0,20)
			// to (10,0).
			if (line.Height.ToPoints() < 0)
				(y1, y2) = (y2, y1);
			if (line.Width.ToPoints() < 0)
				(x1, x2) = (x2, x1);
			var dash = StyleConverter.GetDashStyle(style.DefaultBorderStyle);
			var opacity = StyleConverter.GetOpacity(dash);
			return new Line(new Stroke { DashStyle = dash, Opacity = opacity })
			{
				From = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt,{1}pt", x1, y1),
				To = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt,{1}pt", x2, y2),
				Style = string.Format(StyleTemplate, bounds.Left, bounds.Top, bounds.Width, bounds.Height),
				StrokeColor = StyleConverter.SharpHexColor(style.DefaultBorderColor),
				StrokeWeight = LengthExtensions.ToPointsString(style.DefaultBorderWidth),
				Stroked = style.DefaultBorderStyle != null,
			};
		}
	}
}
