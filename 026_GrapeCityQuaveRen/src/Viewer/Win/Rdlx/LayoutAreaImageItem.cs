/*
 * Turns an image or chart layout area into a viewer item that can produce a bitmap of itself. The
 * constructor records the area's bounds in inches. GetImage sizes a bitmap from the item's own
 * width and height at the requested resolution, renders the item into it through the GDI render
 * context, and returns it. For images, a wrapping canvas records the drawn size so that
 * proportionally fitted images can replace the reported bounds after rendering, which means Bounds
 * can change once GetImage has run.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Drawing.Text;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Drawing.Core;
	using GrapeCity.QuaveRen.Drawing.Gdi;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rendering;
	using GrapeCity.QuaveRen.Viewer.Win.Tools;
	using GrapeCity.Viewer.Common;
	using static GrapeCity.Viewer.Common.Model.DocumentModel;
	using Image = System.Drawing.Image;
	using IImage = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage;
	using Color = System.Drawing.Color;
	using TextMetricsProvider = GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider;
	using ImageSizing = GrapeCity.QuaveRen.Extensibility.Definition.Components.ImageSizing;
	using ImageInfo = GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo;

	internal sealed class LayoutAreaImageItem : IImageItem
	{
		private readonly int _index;
		private readonly IReportItem _item;
		/// <summary>
		/// Not readonly because GetImage replaces it for proportionally fitted images.
		/// </summary>
		private Rect _bounds;
		private readonly ILayoutArea _area;

		public LayoutAreaImageItem(int index, ILayoutArea area, IReportItem item)
		{
			if (area == null)
			{
				throw new ArgumentNullException(nameof(area));
			}

			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			// Rejects anything but images and charts, the two kinds GetImage knows how to render.
			if (!Acceptable(item))
			{
				throw new ArgumentException("Unsupported item type:" + item.GetType());
			}

			// Layout coordinates are in twips (1440 per inch), so scaling by 1/1440 yields inches:
			// a 2880 by 1440 area becomes 2 by 1 inches.
			_bounds = new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1 / 1440d);
			_index = index;
			_item = item;
			_area = area;
		}

		public int ItemIndex => _index;
		public Rect Bounds => _bounds;

		public IDisposable GetImage(float dpiX, float dpiY)
		{
			if (_item is IImage || _item is IChart)
			{
				// Pixel size is inches times dots per inch, truncated: a 1.5-inch item at 96 dpi
				// gives 144 pixels. A size that truncates to zero makes the Bitmap constructor
				// throw.
				int width = (int)(_item.Width.ToInches() * dpiX);
				int height = (int)(_item.Height.ToInches() * dpiY);

				// The bitmap is returned to the caller, who owns and must dispose it; only the
				// Graphics and canvas are disposed here.
				var imageBitmap = new Bitmap(width, height);
				using (var g = Graphics.FromImage(imageBitmap))
				{
					// Images go through ImageCanvas so their drawn size can be read afterwards;
					// charts draw straight onto a twips-based GDI canvas.
					IDrawingCanvas c = _item is IImage ? new ImageCanvas(g) : (IDrawingCanvas)GraphicsCanvasFactory.Create(g.TwipsUnit());
					var metricsProvider = new TextMetricsProvider(FontsFactory.Instance);
					var r = ImageRenderContext.Create(c, metricsProvider);
					r.RenderersFactory.GetRenderer<IGraphicsRenderer>(_item).Render(r, _area);
					// For FitProportional the last size passed to DrawImage, in twips, replaces
					// the area's size while keeping its origin; if DrawImage was never called both
					// are zero.
					if (_item is IImage image && image.Sizing == ImageSizing.FitProportional)
					{
						float imageWidth = (c as ImageCanvas).ImageWidth;
						float imageHeight = (c as ImageCanvas).ImageHeight;
						_bounds = new Rect(_area.Left, _area.Top, imageWidth, imageHeight).Scale(1 / 1440d);
					}
					(c as IDisposable)?.Dispose();
				}

				return imageBitmap;
			}

			return null;
		}

		public static bool Acceptable(IReportItem item)
		{
			return item is IImage || item is IChart;
		}

		/// <summary>
		/// Decorator over a twips-unit GDI canvas that forwards every call unchanged except
		/// DrawImage, which it also records.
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
			/// Width and height of the most recent DrawImage call; zero until one is made.
			/// </summary>
			public float ImageWidth { get; private set; }
			public float ImageHeight { get; private set; }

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

			public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY,
				Color centerColor, Color surroundingColor) => _canvas.CreateRadialGradientBrush(centerPoint, radiusX,
				radiusY, centerColor, surroundingColor);

			public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor) =>
				_canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);

			public PenEx CreatePen(Color color, float width) => _canvas.CreatePen(color, width);

			public PenEx CreatePen(Color color) => _canvas.CreatePen(color);

			public ImageEx CreateImage(ImageInfo image) => _canvas.CreateImage(image);

			public ImageEx CreateImage(ImageInfo image, string cacheID) => _canvas.CreateImage(image, cacheID);

			public RectangleF ClipBounds => _canvas.ClipBounds;

			public void IntersectClip(RectangleF rect)
			{
				_canvas.IntersectClip(rect);
			}

			public void IntersectClip(PathEx path)
			{
				_canvas.IntersectClip(path);
			}

			public System.Numerics.Matrix3x2 Transform
			{
				get => _canvas.Transform;
				set => _canvas.Transform = value;
			}

			public void PushState()
			{
				_canvas.PushState();
			}

			public void PopState()
			{
				_canvas.PopState();
			}

			/// <summary>
			/// Ignores x and y and draws at the bitmap's origin, since the bitmap is sized to the
			/// item alone; the stored size drives the FitProportional bounds in GetImage.
			/// </summary>
			public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100F)
			{
				ImageWidth = width;
				ImageHeight = height;
				_canvas.DrawImage(image, 0, 0, width, height, opacity);
			}

			public void DrawLine(PenEx pen, PointF x, PointF y)
			{
				_canvas.DrawLine(pen, x, y);
			}

			public void DrawLines(PenEx pen, PointF[] polyline)
			{
				_canvas.DrawLines(pen, polyline);
			}

			public void DrawRectangle(PenEx pen, RectangleF rect)
			{
				_canvas.DrawRectangle(pen, rect);
			}

			public void FillRectangle(BrushEx brush, RectangleF rect)
			{
				_canvas.FillRectangle(brush, rect);
			}

			public void DrawEllipse(PenEx pen, RectangleF rect)
			{
				_canvas.DrawEllipse(pen, rect);
			}

			public void FillEllipse(BrushEx brush, RectangleF rect)
			{
				_canvas.FillEllipse(brush, rect);
			}

			public void DrawPolygon(PenEx pen, PointF[] polygon)
			{
				_canvas.DrawPolygon(pen, polygon);
			}

			public void FillPolygon(BrushEx brush, PointF[] polygon)
			{
				_canvas.FillPolygon(brush, polygon);
			}

			public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
			{
				_canvas.DrawAndFillPath(pen, brush, path);
			}

			public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle,
				StringFormatEx format)
			{
				_canvas.DrawString(value, font, brush, layoutRectangle, format);
			}
		}
	}
}
