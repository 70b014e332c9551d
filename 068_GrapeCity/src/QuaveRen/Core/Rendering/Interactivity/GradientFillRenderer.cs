/*
 * Fills a rectangle with a two-color gradient chosen by name. DrawGradient takes exactly three
 * arguments: gradient type name, first color and second color. It parses each with a fallback and
 * sizes the rectangle from the area. CreateBrush then builds a linear or radial brush whose
 * direction follows the type, and a null brush means nothing is painted.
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
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal static class GradientFillRenderer
    {
		private static BrushEx CreateBrush(IDrawingCanvas canvas, RectangleF rect, GradientType dt,
			Color sampleColor1, Color sampleColor2)
		{
			// Linear types run bottom-left to top-right (DiagonalUp), top-left to bottom-right
			// (DiagonalDown), left to right along the top edge (Horizontal) or top to bottom
			// (Vertical).
			switch (dt)
			{
				case GradientType.DiagonalUp:
					return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Bottom),
						new PointF(rect.Right, rect.Top), sampleColor1, sampleColor2);
				case GradientType.DiagonalDown:
					return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
						new PointF(rect.Right, rect.Bottom), sampleColor1, sampleColor2);
				case GradientType.FromCenter:
				case GradientType.FromCorner:
					// The radius is half the diagonal, so the circle reaches the corners; a 300 by
					// 400 rectangle gives 250. FromCorner passes the two colors in the reverse
					// order from FromCenter.
					float radius = (float)Math.Sqrt((double)(rect.Width * rect.Width + rect.Height * rect.Height)) / 2.0f;

					PointF center = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

					return canvas.CreateRadialGradientBrush(center, radius,
						radius, (GradientType.FromCenter == dt) ? sampleColor1 : sampleColor2,
						(GradientType.FromCenter == dt) ? sampleColor2 : sampleColor1);
				case GradientType.Horizontal:
					return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
						new PointF(rect.Right, rect.Top), sampleColor1, sampleColor2);
				case GradientType.Vertical:
					return canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top),
						new PointF(rect.Left, rect.Bottom), sampleColor1, sampleColor2);
				// Values outside the named members, which Enum.Parse can produce from numeric
				// text, return null.
				default:
					return null;
			}
		}

		private static GradientType ParseGradientType(string name)
		{
			// Parsing ignores case; an unmatched name falls back to Vertical.
			try
			{
                return (GradientType)Enum.Parse(typeof(GradientType), name, true);
			}
			catch (ArgumentException)
			{
			}

			return GradientType.Vertical;
		}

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

		internal static void DrawGradient(RectangleF area, IDrawingCanvas canvas, params object[] args)
		{
			if (args == null)
				return;

			if (args.Length != 3)
				return;

			SizeF imageSize = CalculateSize(area.Width, area.Height);
			if (imageSize.IsEmpty)
				return;

			var dt = ParseGradientType((args[0]).ToString());
			var c1 = ParseColor(args[1], Color.White);
			var c2 = ParseColor(args[2], Color.Black);

			// A transparent end takes the other end's RGB with zero alpha, so the gradient fades
			// that color out rather than blending toward the transparent color's RGB.
			if (c1.IsTransparent())
				c1 = Color.FromArgb(0, c2);
			if (c2.IsTransparent())
				c2 = Color.FromArgb(0, c1);

			var rect = new RectangleF(area.Left, area.Top, imageSize.Width + 1, imageSize.Height + 1);

			using (var brush = CreateBrush(canvas, rect, dt, c1, c2))
			{
				if (brush != null)
					canvas.FillRectangle(brush, rect);
			}
		}

		private static SizeF CalculateSize(float imageWidth, float imageHeight)
		{
			// Area dimensions are divided by 20, read as points, then converted with ToTwips.
			var size = new Length(imageHeight / 20f, Length.Unit.Points);
			var widthSize = new Length(imageWidth / 20f, Length.Unit.Points);
			return new SizeF(widthSize.ToTwips(), size.ToTwips());
		}

		/// <summary>
		/// Members are matched by name, case-insensitively, from DrawGradient's first argument;
		/// numeric text maps onto their declared order.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "There is a reason")]
		public enum GradientType
		{
			Horizontal,
			Vertical,
			DiagonalUp,
			DiagonalDown,
			FromCenter,
			FromCorner,
		}
    }
}
