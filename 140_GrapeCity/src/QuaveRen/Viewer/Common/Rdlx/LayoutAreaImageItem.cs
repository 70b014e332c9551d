/*
 * Turns a report layout area whose owner is an image or a chart into a bitmap for the viewer, and
 * reports the area's bounds in inches. GetImage sizes a bitmap from the owner's size and the DPI,
 * builds a drawing canvas and a render context through ImageRenderContext, and lets the owner's
 * graphics renderer draw into it. For images the canvas is wrapped in ImageCanvas, which records
 * the size of the last picture drawn. With AutoSize sizing that size replaces the stored bounds,
 * so Bounds can change after the first GetImage call.
 */
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Common.Tools;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using LineBreakingAlgorithm = GrapeCity.QuaveRen.Drawing.Core.LineBreakingAlgorithm;
using Rect = GrapeCity.Viewer.Common.Rect;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal sealed class LayoutAreaImageItem : IImageItem
	{
		private readonly int _index;
		/// <summary>
		/// Not readonly because GetImage resets it for an AutoSize image.
		/// </summary>
		private Rect _bounds;
		private readonly ILayoutArea _area;

		public LayoutAreaImageItem(int index, ILayoutArea area)
		{
			if (area == null)
				throw new ArgumentNullException(nameof(area));
			// Area coordinates are twips, and scaling by 1/1440 gives inches: a Left of 2880
			// becomes 2.
			_bounds = new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1.0 / 1440.0);
			_index = index;
			_area = area;
		}
		public int ItemIndex => _index;
		public Rect Bounds => _bounds;

		/// <summary>
		/// Returns a Bitmap that the caller must dispose, or null when the owner is neither an
		/// image nor a chart.
		/// </summary>
		public IDisposable GetImage(float dpiX, float dpiY)
		{
			IReportItem item = _area.ContentRange.Owner;
			if (item is IImage || item is IChart)
			{
				// Pixel size is inches times DPI, truncated: a 2.5 inch wide item at 96 DPI gives
				// 240 pixels.
				int w = (int)(item.Width.ToInches() * dpiX);
				int h = (int)(item.Height.ToInches() * dpiY);

				// A size that truncates to 0 pixels makes the Bitmap constructor throw
				// ArgumentException.
				Bitmap bitmap = new Bitmap(w, h);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					
					IImage image = item as IImage;
					LineBreakingAlgorithm lineBreaking = _area.GetLineBreaking();
					// Images get the recording wrapper so their drawn size can be read back, while
					// charts draw straight to a twips-based canvas.
					IDrawingCanvas canvas = image != null
						? new ImageCanvas(graphics, lineBreaking)
						: GraphicsCanvasFactory.Create(graphics.TwipsUnit(), GlobalFonts.Fonts, new GraphicsCanvasFactory.CanvasSettings { LineBreaking = lineBreaking });
					// Fonts come from the report item when it offers an IFontsFactory service, and
					// otherwise from the global set.
					IFontsFactory fonts = ((IServiceProvider)_area.ReportItem)?.GetService(typeof(IFontsFactory)) as IFontsFactory ?? GlobalFonts.Fonts;
					GraphicsRenderContext context = ImageRenderContext.Create(canvas, fonts, lineBreaking);
					// The renderer draws the layout area through the context, and its output
					// reaches the bitmap through the canvas and graphics.
					context.RenderersFactory.GetRenderer<IGraphicsRenderer>(item).Render(context, _area);
					
					// The recorded DrawImage size, in twips, becomes the new bounds after
					// rendering; if no image was drawn, both values are still 0.
					if (image != null && image.Sizing == ImageSizing.AutoSize)
					{
						var c = canvas as ImageCanvas;
						var width = c.ImageWidth;
						var height = c.ImageHeight;
						_bounds = new Rect(_area.Left, _area.Top, width, height).Scale(1.0 / 1440.0);
					}

					(canvas as IDisposable)?.Dispose();
				}

				return bitmap;
			}

			return default(IDisposable);
		}

		/// <summary>
		/// Uses the same type test as GetImage; any other item type yields a null image.
		/// </summary>
		public static bool Acceptable(IReportItem item) => item is IImage || item is IChart;

		/// <summary>
		/// Forwards every canvas call to an inner twips canvas, except DrawImage, which also
		/// records the drawn size.
		/// </summary>
		private sealed class ImageCanvas : IDrawingCanvas, IDisposable
		{
			private readonly IDrawingCanvas _canvas;

			public ImageCanvas(Graphics g, LineBreakingAlgorithm lineBreaking)
			{
				_canvas = GraphicsCanvasFactory.Create(g.TwipsUnit(), GlobalFonts.Fonts, new GraphicsCanvasFactory.CanvasSettings { LineBreaking = lineBreaking });
			}
			public void Dispose()
			{
				(_canvas as IDisposable)?.Dispose();
			}

			public float ImageWidth { get; private set; }
			public float ImageHeight { get; private set; }

			#region Delegated methods
			public TextRenderingHintEx TextRenderingHint { get => _canvas.TextRenderingHint; set => _canvas.TextRenderingHint = value; }
			public SmoothingModeEx SmoothingMode { get => _canvas.SmoothingMode; set => _canvas.SmoothingMode = value; }
			public BrushEx CreateSolidBrush(Color color) => _canvas.CreateSolidBrush(color);
			public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend) => _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
			public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor) => _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
			public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, System.Collections.Generic.IEnumerable<GradientStopColor> stops) => _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, stops);
			public BrushEx CreateRadialGradientBrush(
				PointF centerPoint,
				PointF focusPoint,
				PointF centerRadius,
				Color centerColor,
				Color surroundingColor,
				System.Collections.Generic.IEnumerable<GradientStopColor> stops,
				RectangleF? brushBounds,
				Matrix3x2? brushTransform
				) => _canvas.CreateRadialGradientBrush(centerPoint, focusPoint, centerRadius, centerColor, surroundingColor, stops, brushBounds, brushTransform);
			public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor) => _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
			public PenEx CreatePen(Color color, float width) => _canvas.CreatePen(color, width);
			public PenEx CreatePen(Color color) => _canvas.CreatePen(color);
			public ImageEx CreateImage(ImageInfo image) => _canvas.CreateImage(image);
			public ImageEx CreateImage(ImageInfo image, string cacheID) => _canvas.CreateImage(image, cacheID);
			public void IntersectClip(RectangleF rect) => _canvas.IntersectClip(rect);
			public void IntersectClip(PathEx path) => _canvas.IntersectClip(path);
			public Matrix3x2 Transform { get => _canvas.Transform; set => _canvas.Transform = value; }
			public void PushState() => _canvas.PushState();
			public void PopState() => _canvas.PopState();

			/// <summary>
			/// The position is dropped and the picture is drawn at the origin, at the bitmap's
			/// top-left; a later call overwrites the recorded size.
			/// </summary>
			public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
			{
				ImageWidth = width;
				ImageHeight = height;
				_canvas.DrawImage(image, 0, 0, width, height, opacity);
			}

			public void DrawLine(PenEx pen, PointF x, PointF y) => _canvas.DrawLine(pen, x, y);
			public void DrawLines(PenEx pen, PointF[] polyline) => _canvas.DrawLines(pen, polyline);
			public void DrawRectangle(PenEx pen, RectangleF rect) => _canvas.DrawRectangle(pen, rect);
			public void FillRectangle(BrushEx brush, RectangleF rect) => _canvas.FillRectangle(brush, rect);
			public void DrawEllipse(PenEx pen, RectangleF rect) => _canvas.DrawEllipse(pen, rect);
			public void FillEllipse(BrushEx brush, RectangleF rect) => _canvas.FillEllipse(brush, rect);
			public void DrawPolygon(PenEx pen, PointF[] polygon) => _canvas.DrawPolygon(pen, polygon);
			public void FillPolygon(BrushEx brush, PointF[] polygon) => _canvas.FillPolygon(brush, polygon);
			public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path) => _canvas.DrawAndFillPath(pen, brush, path);
			public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format) => _canvas.DrawString(value, font, brush, layoutRectangle, format);
			#endregion
		}
	}

	static class ImageRenderContext
	{
		/// <summary>
		/// Text metrics and the renderer factory share the caller's fonts, and the metrics use the
		/// same line breaking as the canvas.
		/// </summary>
		public static GraphicsRenderContext Create(IDrawingCanvas canvas, IFontsFactory fonts, LineBreakingAlgorithm lineBreaking)
		{
			return new GraphicsRenderContext(
				new ImageTargetDevice(),
				canvas,
				new TextMetricsProvider(fonts, new TextMetricsProvider.TextSettings { LineBreaking = lineBreaking }),
				new RenriNoRenderersFactory(null, fonts),
				null,
				null,
				true, true, true);
		}
	}

	class ImageTargetDevice : ITargetDevice
	{
		/// <summary>
		/// Every feature is reported with capabilities (false, null), whatever is asked.
		/// </summary>
		public DeviceCapabilities this[Features feature] => new DeviceCapabilities(false, null);
	}
}
