/*
 * Fills a rectangle with a hatch pattern. DrawHatch takes exactly three arguments: hatch style
 * name, foreground color and background color. It parses the style and colors with fallbacks,
 * sizes the rectangle from the area the same way GradientFillRenderer does, and fills it with a
 * hatch brush from the canvas.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using System.Diagnostics.CodeAnalysis;

using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class HatchFillRenderer
    {
		private static HatchStyleEx ParseHatchType(string name)
		{
			try
			{
                // Case-insensitive match on HatchStyleEx member names; unmatched text gives Cross.
                return (HatchStyleEx)Enum.Parse(typeof(HatchStyleEx), name, true);
			}
			catch (ArgumentException)
			{
			}

			return HatchStyleEx.Cross;
		}

		/// <summary>
		/// Null, empty or unparsable text takes the default, which DrawHatch sets to white for the
		/// foreground and black for the background.
		/// </summary>
		private static Color ParseColor(object color, Color defaultColor)
		{
			if (color == null)
				return defaultColor;

			string c = color.ToString();
			if (string.IsNullOrEmpty(c))
				return defaultColor;

			try
			{
				return c.ToColor();
			}
			catch (ArgumentException)
			{
				return defaultColor;
			}
		}

		internal static void DrawHatch(RectangleF area, IDrawingCanvas canvas, params object[] args)
		{
			if (args == null)
				return;

			if (args.Length != 3)
				return;

			SizeF imageSize = CalculateSize(area.Width, area.Height);
			if (imageSize.IsEmpty)
				return;

			var hatch = ParseHatchType((args[0]).ToString());
			var cf = ParseColor(args[1], Color.White);
			var cb = ParseColor(args[2], Color.Black);

			var rect = new RectangleF(area.Left, area.Top, imageSize.Width + 1, imageSize.Height + 1);

			using (var brush = canvas.CreateHatchBrush(hatch, cf, cb))
			{
				canvas.FillRectangle(brush, rect);
			}
		}

		private static SizeF CalculateSize(float imageWidth, float imageHeight)
		{
			var size = new Length(imageHeight / 20f, Length.Unit.Points);
			var widthSize = new Length(imageWidth / 20f, Length.Unit.Points);
			return new SizeF(widthSize.ToTwips(), size.ToTwips());
		}
    }
}
