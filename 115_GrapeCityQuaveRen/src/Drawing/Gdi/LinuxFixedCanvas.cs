/*
 * Wraps a GDI+ GraphicsCanvas so callers keep drawing in the Graphics object's original page units
 * while the Graphics itself is switched to pixels at scale 1. The constructor turns PageUnit and
 * PageScale into one pixels-per-unit factor, resets the Graphics, and multiplies the translation
 * part of the inner canvas transform by that factor. Geometric arguments such as points,
 * rectangles, pen widths, radii and paths are multiplied by the factor before being forwarded.
 * Colors, images, rendering hints and state calls pass through unchanged, and the Transform
 * property converts translations in both directions.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using Matrix3x2 = System.Numerics.Matrix3x2;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	internal class LinuxFixedCanvas : IDrawingCanvas
	{
		private readonly IDrawingCanvas _canvas;
		private readonly float _scale;

		public LinuxFixedCanvas(Graphics graphics, IFontsFactory fontsFactory, IImageConverterService imageConverterService, LineBreakingAlgorithm lineBreaking)
		{
			// Example: PageUnit Point, PageScale 1, DpiX 96 gives 96 / 72 ≈ 1.333 pixels per
			// point, and Millimeter at 96 dpi gives about 3.78. Units without a case, such as
			// Pixel, keep the raw PageScale. Only DpiX is read, so both axes use the horizontal
			// factor.
			var scale = graphics.PageScale;
			switch (graphics.PageUnit)
			{
				case GraphicsUnit.Inch:
					scale *= graphics.DpiX;
					break;
				case GraphicsUnit.Point:
					scale = scale * graphics.DpiX / 72f;
					break;
				case GraphicsUnit.Millimeter:
					scale = scale * graphics.DpiX / 25.4f;
					break;
				case GraphicsUnit.Document:
					scale = scale * graphics.DpiX / 300f;
					break;
			}

			// After this reset the Graphics works in plain pixels, so the unit conversion is
			// carried only by the factor this wrapper applies.
			graphics.PageScale = 1;
			graphics.PageUnit = GraphicsUnit.Pixel; //DrawString relies on these settings greatly; probably might be worked around
			_canvas = new GraphicsCanvas(graphics, fontsFactory, imageConverterService, lineBreaking);
			var transform = _canvas.Transform;
			// Only the translation (M31, M32) is multiplied, because coordinates are already
			// scaled before they reach the linear part. For example, a 10-point offset at 96 dpi
			// becomes about 13.33 pixels.
			_canvas.Transform = new Matrix3x2(transform.M11, transform.M12, transform.M21, transform.M22, transform.M31 * scale, transform.M32 * scale);
			_scale = scale;
		}

		private PointF Scale(PointF point) => new PointF(point.X * _scale, point.Y * _scale);
		private SizeF Scale(SizeF size) => new SizeF(size.Width * _scale, size.Height * _scale);
		private RectangleF Scale(RectangleF rect) => new RectangleF(Scale(rect.Location), Scale(rect.Size));
		private RectangleF Unscale(RectangleF rect) => new RectangleF(rect.X / _scale, rect.Y / _scale, rect.Width / _scale, rect.Height / _scale);
		private PathEx Scale(PathEx path)
		{
			// The clone keeps the caller's path unchanged when the scale matrix is applied.
			var copy = path.Clone();
			copy.Transform(Matrix3x2.CreateScale(_scale));
			return copy;
		}

		public BrushEx CreateSolidBrush(Color color) => _canvas.CreateSolidBrush(color);
		public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null) => _canvas.CreateLinearGradientBrush(Scale(point1), Scale(point2), color1, color2, blend);
		public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor) => _canvas.CreateRadialGradientBrush(Scale(centerPoint), radiusX * _scale, radiusY * _scale, centerColor, surroundingColor);

		public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, IEnumerable<GradientStopColor> stops)
			=> _canvas.CreateLinearGradientBrush(Scale(point1), Scale(point2), color1, color2, stops);

		public BrushEx CreateRadialGradientBrush(PointF centerPoint, PointF focusPoint, PointF centerRadius, Color centerColor, Color surroundingColor, IEnumerable<GradientStopColor> stops,
			RectangleF? brushBounds, Matrix3x2? brushTransform)
			=> _canvas.CreateRadialGradientBrush(Scale(centerPoint), Scale(focusPoint), Scale(centerRadius),
				centerColor, surroundingColor, stops, brushBounds, brushTransform);

		public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
			=> _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);

		/// <summary>
		/// Scaling the width keeps line thickness proportional to the scaled geometry. The overload
		/// below takes no width, so it scales nothing.
		/// </summary>
		public PenEx CreatePen(Color color, float width) => _canvas.CreatePen(color, width * _scale);
		public PenEx CreatePen(Color color) => _canvas.CreatePen(color);

		public ImageEx CreateImage(ImageInfo image) => _canvas.CreateImage(image);
		public ImageEx CreateImage(ImageInfo image, string cacheID) => _canvas.CreateImage(image, cacheID);

		/// <summary>
		/// Position and size are scaled, while opacity is not geometric and is passed through as
		/// given.
		/// </summary>
		public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
			=> _canvas.DrawImage(image, x * _scale, y * _scale, width * _scale, height * _scale, opacity);

		public void DrawLine(PenEx pen, PointF from, PointF to) => _canvas.DrawLine(pen, Scale(from), Scale(to));

		/// <summary>
		/// Only the layout rectangle is scaled, and the FontInfo is forwarded as given.
		/// </summary>
		public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF rectangle, StringFormatEx format)
			=> _canvas.DrawString(value, font, brush, Scale(rectangle), format);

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

		public void DrawRectangle(PenEx pen, RectangleF rect) => _canvas.DrawRectangle(pen, Scale(rect));
		public void FillRectangle(BrushEx brush, RectangleF rect) => _canvas.FillRectangle(brush, Scale(rect));

		/// <summary>
		/// Returns an empty rectangle instead of asking the inner canvas.
		/// </summary>
		public RectangleF ClipBounds => RectangleF.Empty;
		public void IntersectClip(RectangleF rect) => _canvas.IntersectClip(Scale(rect));
		/// <summary>
		/// The path is scaled as a whole, so the shape of the path limits the clip.
		/// </summary>
		public void IntersectClip(PathEx path) => _canvas.IntersectClip(Scale(path));

		/// <summary>
		/// The scale factor is fixed for the wrapper's lifetime, so pushing and popping state never
		/// affects it.
		/// </summary>
		public void PushState() => _canvas.PushState();
		public void PopState() => _canvas.PopState();

		public void DrawEllipse(PenEx pen, RectangleF rect) => _canvas.DrawEllipse(pen, Scale(rect));
		public void FillEllipse(BrushEx brush, RectangleF rect) => _canvas.FillEllipse(brush, Scale(rect));

		/// <summary>
		/// Each vertex is scaled into a new array, which leaves the caller's array unchanged.
		/// </summary>
		public void DrawPolygon(PenEx pen, PointF[] polygon) => _canvas.DrawPolygon(pen, polygon.Select(Scale).ToArray());
		public void FillPolygon(BrushEx brush, PointF[] polygon) => _canvas.FillPolygon(brush, polygon.Select(Scale).ToArray());

		public void DrawLines(PenEx pen, PointF[] polyLine) => _canvas.DrawLines(pen, polyLine.Select(Scale).ToArray());
		public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path) => _canvas.DrawAndFillPath(pen, brush, Scale(path));

		public Matrix3x2 Transform
		{
			get
			{
				var transform = _canvas.Transform;
				// Divides the translation by the factor, the inverse of the setter below. A
				// translation that is set and then read comes back the same, apart from float
				// rounding.
				return new Matrix3x2(transform.M11, transform.M12, transform.M21, transform.M22, transform.M31 / _scale, transform.M32 / _scale);
			}
			set
			{
				// Scales only the translation to match the constructor, so translations set in
				// caller units land at the right pixel offsets.
				_canvas.Transform = new Matrix3x2(value.M11, value.M12, value.M21, value.M22, value.M31 * _scale, value.M32 * _scale);
			}
		}
	}
}
