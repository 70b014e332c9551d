/*
 * Wraps a GdiCanvas so callers keep drawing in their own page units while the underlying Graphics
 * works in pixels, or in points on a printer. The constructor works out how many device units make
 * up one caller unit, then sets the Graphics to PageScale 1 in the device unit. Every incoming
 * position, size, radius, pen width, path and transform translation is multiplied by that factor.
 * Values read back, such as ClipBounds and Transform, are divided by it. Colours, hatch brushes,
 * images, rendering modes and state push/pop pass straight through to the wrapped canvas.
 */
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases
{
	internal class DpiScaledCanvas : IDrawingCanvas
	{
		/// <summary>
		/// The wrapped canvas, which works in raw device units once the constructor has reset the
		/// page unit and page scale.
		/// </summary>
		private readonly IDrawingCanvas _canvas;
		/// <summary>
		/// Device units per caller unit, fixed for the canvas's lifetime: multiplied into every
		/// input length and divided out of values read back.
		/// </summary>
		private readonly float _scale;

		public DpiScaledCanvas(Graphics graphics)
		{
			// Starts from the caller's page scale and multiplies in device units per page unit;
			// e.g. PageUnit Inch, PageScale 1 and DpiX 96 give a factor of 96.
			var scale = graphics.PageScale;
			// A printer's graphics here (libgdiplus on a PostScript surface) clip and place text
			// right only in points, the surface's own unit: there the canvas works in points.
			var points = graphics.IsPrinter();
			// With points as the device unit, 72 per inch takes the place of the DPI, so PageUnit
			// Point at PageScale 1 gives a factor of 1.
			var dpi = points ? 72f : graphics.DpiX;
			// Pixel, World and, off a printer, Display match no case, so the factor stays the page
			// scale alone.
			switch (graphics.PageUnit)
			{
				case GraphicsUnit.Inch:
					scale *= dpi;
					break;

				case GraphicsUnit.Point:
					scale = scale * dpi / 72;
					break;

				case GraphicsUnit.Millimeter:
					// 25.4 millimetres per inch: at 96 DPI, 1 mm becomes about 3.78 pixels.
					scale = scale * dpi / 25.4f;
					break;

				case GraphicsUnit.Document:
					// The Document unit is 1/300 inch, so at 300 DPI the factor is just the page
					// scale.
					scale = scale * dpi / 300;
					break;

				// A printer's Display unit is a hundredth of an inch.
				case GraphicsUnit.Display when points:
					scale = scale * dpi / 100;
					break;
			}
			// Reset only after the factor is computed, because the switch above reads the original
			// unit and scale.
			graphics.PageScale = 1.0f;
			graphics.PageUnit = points ? GraphicsUnit.Point : GraphicsUnit.Pixel;

			_canvas = new GdiCanvas(graphics);
			_scale = scale;
		}

		private PointF _(PointF point)
		{
			return new PointF(point.X * _scale, point.Y * _scale);
		}
		private SizeF _(SizeF size)
		{
			return new SizeF(size.Width * _scale, size.Height * _scale);
		}
		private RectangleF _(RectangleF rect)
		{
			return new RectangleF(_(rect.Location), _(rect.Size));
		}
		private RectangleF __(RectangleF rect)
		{
			return new RectangleF(rect.X / _scale, rect.Y / _scale, rect.Width / _scale, rect.Height / _scale);
		}

		/// <summary>
		/// Scales a clone so the caller's path is left unchanged.
		/// </summary>
		private PathEx _(PathEx path)
		{
			var result = path.Clone();
			result.Transform(Matrix3x2.CreateScale(_scale));
			return result;
		}

		public BrushEx CreateSolidBrush(Color color)
		{
			return _canvas.CreateSolidBrush(color);
		}

		public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
		{
			return _canvas.CreateLinearGradientBrush(_(point1), _(point2), color1, color2, blend);
		}

		/// <summary>
		/// Center and radii are scaled, like the linear gradient brush.
		/// </summary>
		public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
		{
			return _canvas.CreateRadialGradientBrush(_(centerPoint), radiusX * _scale, radiusY * _scale, centerColor, surroundingColor);
		}

		public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
		{
			return _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
		}

		public PenEx CreatePen(Color color, float width)
		{
			// The width is in caller units, so it is scaled; the overload without a width passes
			// through and leaves the width to the wrapped canvas.
			return _canvas.CreatePen(color, width * _scale);
		}

		public PenEx CreatePen(Color color)
		{
			return _canvas.CreatePen(color);
		}

		public ImageEx CreateImage(Extensibility.Rendering.ImageInfo image)
		{
			return _canvas.CreateImage(image);
		}
		public ImageEx CreateImage(Extensibility.Rendering.ImageInfo image, string cacheID)
		{
			return _canvas.CreateImage(image, cacheID);
		}

		public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
		{
			// Opacity is not a length and passes unscaled.
			_canvas.DrawImage(image, x * _scale, y * _scale, width * _scale, height * _scale, opacity);
		}

		public void DrawLine(PenEx pen, PointF from, PointF to)
		{
			_canvas.DrawLine(pen, _(from), _(to));
		}

		public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF rectangle, StringFormatEx format)
		{
			// Only the layout rectangle is scaled; the font is passed on as given.
			_canvas.DrawString(value, font, brush, _(rectangle), format);
		}

		public TextRenderingHintEx TextRenderingHint
		{
			get => _canvas.TextRenderingHint;
			set => _canvas.TextRenderingHint = value;
		}

		public SmoothingModeEx SmoothingMode
		{
			get => _canvas.SmoothingMode;
			set => _canvas.SmoothingMode = value;
		}

		public void DrawRectangle(PenEx pen, RectangleF rect)
		{
			_canvas.DrawRectangle(pen, _(rect));
		}

		public void FillRectangle(BrushEx brush, RectangleF rect)
		{
			_canvas.FillRectangle(brush, _(rect));
		}

		/// <summary>
		/// Divided back so callers read the clip in their own units.
		/// </summary>
		public RectangleF ClipBounds => __(_canvas.ClipBounds);

		public void IntersectClip(RectangleF rect)
		{
			_canvas.IntersectClip(_(rect));
		}

		public void IntersectClip(PathEx path)
		{
			// The path is scaled as a whole, so a non-rectangular path keeps its shape as the clip.
			_canvas.IntersectClip(_(path));
		}

		public void PushState()
		{
			_canvas.PushState();
		}

		public void PopState()
		{
			_canvas.PopState();
		}

		public void DrawEllipse(PenEx pen, RectangleF rect)
		{
			_canvas.DrawEllipse(pen, _(rect));
		}

		public void FillEllipse(BrushEx brush, RectangleF rect)
		{
			_canvas.FillEllipse(brush, _(rect));
		}

		public void DrawPolygon(PenEx pen, PointF[] polygon)
		{
			// Select(_) resolves to the PointF overload and builds a new array, so the caller's
			// points are not altered.
			_canvas.DrawPolygon(pen, polygon.Select(_).ToArray());
		}

		public void FillPolygon(BrushEx brush, PointF[] polygon)
		{
			_canvas.FillPolygon(brush, polygon.Select(_).ToArray());
		}

		public void DrawLines(PenEx pen, PointF[] polyLine)
		{
			_canvas.DrawLines(pen, polyLine.Select(_).ToArray());
		}

		public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
		{
			_canvas.DrawAndFillPath(pen, brush, _(path));
		}

		public Matrix3x2 Transform
		{
			// Only the translation M31/M32 is a length and is converted; the linear part is a
			// unitless ratio. With a factor of 96, setting a translation of 1 stores 96, and
			// reading it back returns 1.
			get => new Matrix3x2(_canvas.Transform.M11, _canvas.Transform.M12, _canvas.Transform.M21, _canvas.Transform.M22, _canvas.Transform.M31 / _scale, _canvas.Transform.M32 / _scale);
			set => _canvas.Transform = new Matrix3x2(value.M11, value.M12, value.M21, value.M22, value.M31 * _scale, value.M32 * _scale);
		}
	}
}
