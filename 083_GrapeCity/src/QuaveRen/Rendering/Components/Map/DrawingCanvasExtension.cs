/*
 * Helpers that turn a report style into drawing on a canvas: a filled background, a single or
 * double border, and a drop shadow, plus pens and brushes built from the style's colors and
 * widths. Border style strings are parsed into a private PenStyle, which decides whether a border
 * is drawn at all and, through Convert, which dash pattern the pen gets. A System.Drawing image is
 * turned into a canvas image through an in-memory PNG, with its physical size reported in twips.
 */
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class DrawingCanvasExtension
	{
		public static ColorEx CreateColor (this IDrawingCanvas canvas, string color) => color.ToColor ();

		public static FontEx CreateFont (this IDrawingCanvas canvas, IStyle style) => canvas.CreateFont (style.CreateFontInfo ());

		public static void RenderBackdrop (this IDrawingCanvas canvas, IStyle style, RectangleFEx bounds)
		{
			if (canvas == null) throw new ArgumentNullException(nameof(canvas));
			if (style == null) throw new ArgumentNullException(nameof (style));
			// A transparent background draws nothing; otherwise the brush comes from
			// GraphicalUtils.CreateBrush with zero transparency.
			if (style.BackgroundColor.ToColor().IsTransparent) return;

			using (var b = canvas.CreateBrush (style, bounds))
				canvas.FillRectangle (b, bounds);
		}

		public static void RenderBorder (this IDrawingCanvas canvas, IStyle style, RectangleFEx bounds)
		{
			if (canvas == null) throw new ArgumentNullException (nameof(canvas));
			if (style == null) throw new ArgumentNullException (nameof (style));
			PenStyle penstyle = style.GetDefaultBorderStyle ();
			// No border is drawn when the border style string is empty, parses to None, or maps to
			// no pen style; an unrecognized name makes Enum.Parse throw.
			if (penstyle == PenStyle.None) return;
			if (style.DefaultBorderColor.ToColor().IsTransparent) return;

			using (var pen = canvas.CreateBorderPen (style)) {
				// For a double border, CreateBorderPen has already cut the pen to a third of the
				// border width, and two outlines are drawn, one inset and one outset by that
				// width.
				if (style.IsBorderDouble ()) {
					using (var path = canvas.CreatePath ()) {
						using (var path2 = canvas.CreatePath ()) {
							// Example: bounds 0,0,300,200 with a 30-twip border give a 10-twip
							// pen, an inner rectangle 10,10,280,180 and an outer one
							// -10,-10,320,220.
							RectangleFEx rect = new RectangleFEx (bounds.X + pen.Width, bounds.Y + pen.Width, bounds.Width - 2 * pen.Width, bounds.Height - 2 * pen.Width);
							RectangleFEx rect2 = new RectangleFEx (bounds.X - pen.Width, bounds.Y - pen.Width, bounds.Width + 2 * pen.Width, bounds.Height + 2 * pen.Width);
							path.AddRectangle (rect);
							canvas.DrawAndFillPath (pen, null, path);
							path2.AddRectangle (rect2);
							canvas.DrawAndFillPath (pen, null, path2);
						}
					}
				} else {
					using (var path3 = canvas.CreatePath ()) {
						path3.AddRectangle (bounds);
						canvas.DrawAndFillPath (pen, null, path3);
					}
				}
			}
		}

		public static void RenderShadow (this IDrawingCanvas canvas, IStyle style, RectangleFEx bounds, double shadowIntensity)
		{
			if (canvas == null) throw new ArgumentNullException (nameof(canvas));
			if (style == null) throw new ArgumentNullException (nameof (style));
			// The offset is in twips; zero or negative means no shadow.
			var offset = style.ShadowOffset.ToTwips ();
			if (offset <= 0)
				return;

			// Intensity is read as a percentage of opacity for black, e.g. 50 gives alpha 127
			// after truncation.
			var c = ColorEx.FromArgb ((byte)(shadowIntensity * 255.0 / 100.0), 0, 0, 0);
			using (var brush = canvas.CreateSolidBrush (c))
				canvas.FillRectangle (brush, RectangleFEx.Offset (bounds, offset, offset));
		}

		public static PenEx CreateBorderPen (this IDrawingCanvas canvas, IStyle penStyle)
			=> canvas.CreateBorderPen (penStyle, 0);

		public static PenEx CreateBorderPen (this IDrawingCanvas canvas, IStyle penStyle, double transparency)
		{
			var c = penStyle.DefaultBorderColor.ToColor ();
			var penWidth = penStyle.DefaultBorderWidth.ToTwips ();
			var pen = canvas.CreatePen (ColorEx.ApplyTransparency (c, transparency), penWidth);
			// Double borders keep the pen's default dash style and only narrow the width; other
			// styles set the dash pattern from the parsed border style.
			if (penStyle.IsBorderDouble())
				pen.Width = pen.Width / 3;
			else
				pen.DashStyle = GetDefaultBorderStyle (penStyle).Convert ();

			return pen;
		}

		/// <summary>
		/// Parses case-insensitively against BorderDrawingStyle2008, a different enum from the one
		/// GetDefaultBorderStyle uses.
		/// </summary>
		private static bool IsBorderDouble (this IStyle penStyle) => !string.IsNullOrEmpty (penStyle.DefaultBorderStyle)
			&& (BorderDrawingStyle2008)Enum.Parse (typeof (BorderDrawingStyle2008), penStyle.DefaultBorderStyle, true) == BorderDrawingStyle2008.Double;

		public static BrushEx CreateBrush (this IDrawingCanvas canvas, ColorEx color)
			=> canvas.CreateBrush (color, 0);

		public static BrushEx CreateBrush (this IDrawingCanvas canvas, ColorEx color, double transparency) 
			=> canvas.CreateSolidBrush (ColorEx.ApplyTransparency (color, transparency));

		public static BrushEx CreateBrush (this IDrawingCanvas canvas, IStyle style)
			=> canvas.CreateSolidBrush (style.BackgroundColor.ToColor ());

		public static BrushEx CreateBrush (this IDrawingCanvas canvas, IStyle style, RectangleFEx boundRectEx)
			=> canvas.CreateBrush (style, boundRectEx, 0);

		public static BrushEx CreateBrush (this IDrawingCanvas canvas, IStyle style, RectangleFEx boundRectEx, double transparency)
			=> GraphicalUtils.CreateBrush (canvas, style, boundRectEx, transparency);

		/// <summary>
		/// None maps to Solid, so a pen built directly from a border style of None still draws
		/// solid lines.
		/// </summary>
		private static PenStyleEx Convert (this PenStyle style)
		{
			switch (style)
			{
				case PenStyle.None:
					return PenStyleEx.Solid;
				case PenStyle.Solid:
					return PenStyleEx.Solid;
				case PenStyle.Dashed:
					return PenStyleEx.Dash;
				case PenStyle.Dotted:
					return PenStyleEx.Dot;
				case PenStyle.DashDot:
					return PenStyleEx.DashDot;
				case PenStyle.DashDotDot:
					return PenStyleEx.DashDotDot;
				default:
					throw new ArgumentOutOfRangeException (nameof(style));
			}
		}

		private static PenStyle GetDefaultBorderStyle (this IStyle style)
		{
			return string.IsNullOrEmpty (style.DefaultBorderStyle)
				? PenStyle.None
				: ((BorderDrawingStyle)Enum.Parse (typeof (BorderDrawingStyle), style.DefaultBorderStyle, true)).GetPenStyle ();
		}

		/// <summary>
		/// Raised and sunken styles such as Inset, Groove and Ridge all collapse to Solid.
		/// </summary>
		private static PenStyle GetPenStyle (this BorderDrawingStyle borderStyle)
		{
			switch (borderStyle)
			{
				case BorderDrawingStyle.DashDot:
					return PenStyle.DashDot;
				case BorderDrawingStyle.DashDotDot:
					return PenStyle.DashDotDot;
				case BorderDrawingStyle.Dashed:
					return PenStyle.Dashed;
				case BorderDrawingStyle.Dotted:
					return PenStyle.Dotted;
				case BorderDrawingStyle.Double:
					return PenStyle.Solid;
				case BorderDrawingStyle.Groove:
					return PenStyle.Solid;
				case BorderDrawingStyle.Inset:
					return PenStyle.Solid;
				case BorderDrawingStyle.None:
					return PenStyle.None;
				case BorderDrawingStyle.Outset:
					return PenStyle.Solid;
				case BorderDrawingStyle.Ridge:
					return PenStyle.Solid;
				case BorderDrawingStyle.Solid:
					return PenStyle.Solid;
				case BorderDrawingStyle.WindowInset:
					return PenStyle.Solid;
				default:
					return PenStyle.None;
			}
		}

		private enum PenStyle
		{
			None,
			Solid,
			Dotted,
			Dashed,
			DashDot,
			DashDotDot
		}

		public static Extensibility.Rendering.Drawing.ImageEx CreateImage(this IDrawingCanvas canvas, System.Drawing.Image image, out SizeFEx imageSize)
		{
			using (var stm = new System.IO.MemoryStream())
			{
				// The stream is rewound so the canvas reads the PNG from its start, and it is
				// disposed when this method returns.
				image.Save(stm, System.Drawing.Imaging.ImageFormat.Png);
				stm.Position = 0;
				imageSize = image.GetImageSize();
				return canvas.CreateImage(stm);
			}
		}

		public static SizeFEx GetImageSize(this System.Drawing.Image image)
		{
			// Null gives an empty size; otherwise pixels divided by dots per inch (e.g. 960 at 96
			// DPI gives 10) are wrapped in Length and converted to twips.
			if (image == null) return SizeFEx.Empty;
			return new SizeFEx(
				new Extensibility.Definition.Components.Length(image.Width / image.HorizontalResolution).ToTwips(),
				new Extensibility.Definition.Components.Length(image.Height / image.VerticalResolution).ToTwips());
		}
	}
}
