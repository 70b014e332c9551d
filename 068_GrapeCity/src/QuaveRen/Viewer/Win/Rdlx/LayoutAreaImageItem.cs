/*
 * Wraps an image or chart report item placed in a layout area so it can be listed and drawn as a
 * page image. The constructor turns the area's twip rectangle into inches for Bounds. GetImage
 * renders the item into a new Bitmap whose pixel size is the item's size in inches times the
 * requested DPI. Images draw through ImageCanvas, which records the size of the drawn picture. For
 * FitProportional images, that size replaces the bounds, so Bounds can change after the first
 * GetImage call.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Tools;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	/// <summary>
	/// An image item whose provided image depends on the specified item, area, and layout
	/// </summary>
	/// <remarks>
	/// Handles image and chart report items.
	/// </remarks>
	internal sealed class LayoutAreaImageItem : IImageItem, IPageItem
	{
		/// <summary>
		/// Caller-supplied position of this item; it is stored and exposed through ItemIndex
		/// without checks.
		/// </summary>
		private readonly int _index;
		private readonly IReportItem _item;
		/// <summary>
		/// Held in inches and not readonly, because GetImage may overwrite it for proportionally
		/// sized images.
		/// </summary>
		private Common.Rect _bounds;
		private readonly ILayoutArea _area;

		public LayoutAreaImageItem(int index, ILayoutArea area, IReportItem item)
		{
			if (area == null) throw new ArgumentNullException(nameof(area));
			if (item == null) throw new ArgumentNullException(nameof(item));
			// Rejects anything but IImage or IChart here, so GetImage's type test always passes
			// for a constructed instance.
			if (!Acceptable(item)) throw new ArgumentException("Unsupported item type:" + item.GetType());
			// Scale back to inches
			_bounds = new Common.Rect(area.Left, area.Top, area.Width, area.Height).Scale(1 / 1440.0);
			_index = index;
			_item = item;
			_area = area;
		}

		// Only handle image & chart for now
		public static bool Acceptable(IReportItem item)
		{
			return item is IImage || item is IChart;
		}

		public int ItemIndex => _index;

		/// <summary>
		/// The area's twips divided by 1440, so a 2880 by 1440 twip area gives a 2 by 1 inch
		/// rectangle.
		/// </summary>
		public Common.Rect Bounds => _bounds;

		/// <summary>
		/// Get this item's image
		/// </summary>
		/// <param name="dpiX">The horizontal DPI</param>
		/// <param name="dpiY">The vertical DPI</param>
		/// <returns>A bitmap with dimensions proportional to the DPI's</returns>
		public IDisposable GetImage(float dpiX, float dpiY)
		{
			// There is an implicit conversion from Length to float, but loses unit information, not useful and was getting 3900 pixels
			if (_item is IImage || _item is IChart)
			{
				// Item size in inches times DPI, truncated to whole pixels: a 2 by 1 inch item at
				// 96 DPI gives 192 by 96. A size that truncates to zero or below makes the Bitmap
				// constructor throw.
				var width = (int)(_item.Width.ToInches() * dpiX);
				var height = (int)(_item.Height.ToInches() * dpiY);
				var image = new Bitmap(width, height);
				// The Graphics is disposed before returning, but the Bitmap is returned to the
				// caller, who owns and must dispose it.
				using (var g = Graphics.FromImage(image))
				{
					// We're not drawing strings here, but might consider using the same function that PageImage.cs uses
					var canvasToolkit = g.TwipsUnit();

					// Based on PageImage.cs:Image.Draw(), but retool property pages for different interface
					for (var image_ = _item as IImage;; image_ = null)
					{
						IDrawingCanvas canvas;
						// Charts get a plain canvas. Images get the recording wrapper, because
						// only they need the drawn picture size afterwards.
						if (image_ == null)
						{
							canvas = GraphicsCanvasFactory.Create(canvasToolkit);
						}
						else
						{
							canvas = new ImageCanvas(g);
						}

						// A fresh text metrics provider and render context are built per call, so
						// nothing is shared between GetImage calls.
						var metricsProvider = new TextMetricsProvider(FontsFactory.Instance, true);
						var context = ImageRenderContext.Create(canvas, metricsProvider);
						// Draw the item normally and determine the 'proportional' bounds from the
						// image size returned by ImageCanvas
						context.RenderersFactory.GetRenderer<IGraphicsRenderer>(_item).Render(context,
							_area);
						// The cast below relies on image_ being non-null, which always means an
						// ImageCanvas was created above.
						if (image_ != null && image_.Sizing == ImageSizing.FitProportional)
						{
							// Now update bounds to reflect actual size; _area left and top are retained
							var ic = canvas as ImageCanvas;
							var actualWidth = ic.ImageWidth;
							var actualHeight = ic.ImageHeight;
							// Keeps the area's left and top but takes width and height from the
							// last DrawImage, scaled by 1/1440 like the area. If the renderer
							// never drew an image, both stay zero.
							_bounds = new Common.Rect(_area.Left, _area.Top, actualWidth, actualHeight).Scale(1 / 1440.0);
						}

						// Only ImageCanvas is known here to be disposable; it releases the canvas
						// it wraps.
						if (canvas is IDisposable disposable)
							disposable.Dispose();

						// The loop body runs once, since image_ is reset only after this break.
						break;
					}
				}

				return image;
			}

			// Unreachable for constructed instances, since the constructor accepts only images and
			// charts.
			return null;
		}

		/// <summary>
		/// Forwards every drawing call to a canvas built on the same Graphics, except DrawImage,
		/// which also records the requested size.
		/// </summary>
		private sealed class ImageCanvas : IDrawingCanvas, IDisposable
		{
			private readonly IDrawingCanvas _canvas;

			public ImageCanvas(Graphics g)
			{
				_canvas = GraphicsCanvasFactory.Create(g.TwipsUnit());
			}

			public void Dispose()
			{
				(_canvas as IDisposable)?.Dispose();
			}

			/// <summary>
			/// Overwritten by each DrawImage call, so after rendering they hold the size of the
			/// last image drawn.
			/// </summary>
			public float ImageWidth { get ; private set; }
			public float ImageHeight { get ; private set; }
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

			public BrushEx CreateSolidBrush(Color color) => _canvas.CreateSolidBrush(color);
			public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2,
				BlendEx blend) => _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);

			public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor,
				Color surroundingColor) => _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY,
				centerColor, surroundingColor);

			public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor) =>
				_canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);

			public PenEx CreatePen(Color color, float width) => _canvas.CreatePen(color, width);
			public PenEx CreatePen(Color color) => _canvas.CreatePen(color);
			public ImageEx CreateImage(ImageInfo image) => _canvas.CreateImage(image);
			public ImageEx CreateImage(ImageInfo image, string cacheID) => _canvas.CreateImage(image, cacheID);
			public RectangleF ClipBounds => _canvas.ClipBounds;
			public void IntersectClip(RectangleF rect) => _canvas.IntersectClip(rect);
			public void IntersectClip(PathEx path) => _canvas.IntersectClip(path);

			public System.Numerics.Matrix3x2 Transform
			{
				get => _canvas.Transform;
				set => _canvas.Transform = value;
			}

			public void PushState() => _canvas.PushState();
			public void PopState() => _canvas.PopState();
			/// <summary>
			/// Ignores x and y and draws at the origin, so the picture lands in the bitmap's
			/// top-left corner whatever offset the renderer computed.
			/// </summary>
			public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100) { ImageWidth = width; ImageHeight = height; _canvas.DrawImage(image, 0, 0, width, height, opacity); }
			public void DrawLine(PenEx pen, PointF x, PointF y) => _canvas.DrawLine(pen, x, y);
			public void DrawLines(PenEx pen, PointF[] polyline) => _canvas.DrawLines(pen, polyline);
			public void DrawRectangle(PenEx pen, RectangleF rect) => _canvas.DrawRectangle(pen, rect);
			public void FillRectangle(BrushEx brush, RectangleF rect) => _canvas.FillRectangle(brush, rect);
			public void DrawEllipse(PenEx pen, RectangleF rect) => _canvas.DrawEllipse(pen, rect);
			public void FillEllipse(BrushEx brush, RectangleF rect) => _canvas.FillEllipse(brush, rect);
			public void DrawPolygon(PenEx pen, PointF[] polygon) => _canvas.DrawPolygon(pen, polygon);
			public void FillPolygon(BrushEx brush, PointF[] polygon) => _canvas.FillPolygon(brush, polygon);
			public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path) => _canvas.DrawAndFillPath(pen, brush, path);

			public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle,
				StringFormatEx format) =>
				_canvas.DrawString(value, font, brush, layoutRectangle, format);
		}
	}
}
