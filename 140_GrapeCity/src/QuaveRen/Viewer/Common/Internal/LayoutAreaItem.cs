/*
 * Exposes a layout area whose owner is an image or a chart as a document image item. GetImage
 * renders the owner into a new bitmap through the report renderers. For images it draws through a
 * wrapper canvas that records the size at which the picture was drawn. For auto-sized images that
 * drawn size then replaces the bounds computed in the constructor, so Bounds can change after
 * GetImage runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using DocModel = GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal sealed class LayoutAreaItem : DocModel.IImageItem, DocModel.IPageItem
	{
		private readonly int _index;

		/// <summary>
		/// Not readonly: GetImage may replace it for auto-sized images.
		/// </summary>
		private GrapeCity.Viewer.Common.Rect _bounds;

		private readonly ILayoutArea _area;

		public LayoutAreaItem(int index, ILayoutArea area)
		{
			if (area == null)
			{
				throw new ArgumentNullException("area");
			}
			// The factor equals 1/1440, so an area 2880 wide and 1440 high becomes 2 by 1.
			_bounds = new GrapeCity.Viewer.Common.Rect(area.Left, area.Top, area.Width, area.Height).Scale(0.0006944444444444445);
			_index = index;
			_area = area;
		}

		public int ItemIndex
		{
			get
			{
				return _index;
			}
		}

		public GrapeCity.Viewer.Common.Rect Bounds
		{
			get
			{
				return _bounds;
			}
		}

		public IDisposable GetImage(float dpiX, float dpiY)
		{
			// Only images and charts yield a bitmap; for any other owner the result is null,
			// matching Acceptable.
			IReportItem reportItem = _area.ContentRange.Owner;
			IImage imageComponent = reportItem as IImage;
			if (imageComponent == null && !(reportItem is IChart))
			{
				return null;
			}
			// Bitmap size comes from the owner's own width and height, not the area's, and is
			// truncated: 2.5 inches at 96 dpi gives 240 pixels, and 2.51 gives 240 too. A zero
			// result makes the Bitmap constructor throw.
			int num = (int)(reportItem.Width.ToInches() * (double)dpiX);
			int num2 = (int)(reportItem.Height.ToInches() * (double)dpiY);
			Bitmap image = new Bitmap(num, num2);
			using (Graphics g = Graphics.FromImage(image))
			{
				LineBreakingAlgorithm lineBreaking = _area.GetLineBreaking();
				// Charts draw on a plain canvas; images go through MeasuringDrawingCanvas so the
				// size passed to DrawImage can be read back below.
				IDrawingCanvas drawingCanvas = ((imageComponent == null) ? ((IDrawingCanvas)GraphicsCanvasFactory.Create(GraphicsScaling.TwipsUnit(g), GlobalFonts.Fonts, new GraphicsCanvasFactory.CanvasSettings
				{
					LineBreaking = lineBreaking
				})) : ((IDrawingCanvas)new MeasuringDrawingCanvas(g, lineBreaking)));
				// Fonts come from the area's report item when it serves an IFontsFactory,
				// otherwise from the global set.
				IFontsFactory fonts = ((IServiceProvider)_area.ReportItem)?.GetService(typeof(IFontsFactory)) as IFontsFactory ?? GlobalFonts.Fonts;
				GraphicsRenderContext renderContext = RenderContextFactory.Create(drawingCanvas, fonts, lineBreaking);
				// The renderer for the owner draws the area onto the bitmap through the canvas
				// built above.
				renderContext.RenderersFactory.GetRenderer<GrapeCity.QuaveRen.Drawing.IGraphicsRenderer>(reportItem).Render(renderContext, _area);
				// AutoSize images take their bounds from the size actually drawn, scaled by the
				// same factor as in the constructor; other items keep the area's size.
				if (imageComponent != null && imageComponent.Sizing == ImageSizing.AutoSize)
				{
					float num3 = (drawingCanvas as MeasuringDrawingCanvas).ImageWidth;
					float num4 = (drawingCanvas as MeasuringDrawingCanvas).ImageHeight;
					_bounds = new GrapeCity.Viewer.Common.Rect(_area.Left, _area.Top, num3, num4).Scale(0.0006944444444444445);
				}
				// The canvas is released inside the using block, before the Graphics it draws on
				// is disposed.
				if (drawingCanvas is IDisposable disposableCanvas)
				{
					disposableCanvas.Dispose();
				}
			}
			// The caller owns the returned bitmap and must dispose it.
			return image;
		}

		/// <summary>
		/// Accepts the same owners for which GetImage returns a bitmap: images and charts.
		/// </summary>
		public static bool Acceptable(IReportItem item)
		{
			if (!(item is IImage))
			{
				return item is IChart;
			}
			return true;
		}

		/// <summary>
		/// Forwards every canvas call to an inner GDI canvas and also remembers the width and
		/// height of the last DrawImage call.
		/// </summary>
		private sealed class MeasuringDrawingCanvas : IDrawingCanvas, IDisposable
		{
			private readonly IDrawingCanvas _canvas;

			public MeasuringDrawingCanvas(Graphics g, LineBreakingAlgorithm lineBreaking)
			{
				// Built the same way as the canvas used for charts, with the line breaking of the
				// area.
				_canvas = GraphicsCanvasFactory.Create(GraphicsScaling.TwipsUnit(g), GlobalFonts.Fonts, new GraphicsCanvasFactory.CanvasSettings
				{
					LineBreaking = lineBreaking
				});
			}

			public void Dispose()
			{
				(_canvas as IDisposable)?.Dispose();
			}

			/// <summary>
			/// Zero until DrawImage runs; a later call overwrites the earlier value.
			/// </summary>
			public float ImageWidth
			{
				get;
				private set;
			}

			public float ImageHeight
			{
				get;
				private set;
			}

			/// <summary>
			/// This and the members that follow pass straight through to the inner canvas.
			/// </summary>
			public TextRenderingHintEx TextRenderingHint
			{
				get
				{
					return _canvas.TextRenderingHint;
				}
				set
				{
					_canvas.TextRenderingHint = value;
				}
			}

			public SmoothingModeEx SmoothingMode
			{
				get
				{
					return _canvas.SmoothingMode;
				}
				set
				{
					_canvas.SmoothingMode = value;
				}
			}

			public BrushEx CreateSolidBrush(Color color)
			{
				return _canvas.CreateSolidBrush(color);
			}

			public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend)
			{
				return _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
			}

			public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
			{
				return _canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
			}

			public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, IEnumerable<GradientStopColor> stops)
			{
				return _canvas.CreateLinearGradientBrush(point1, point2, color1, color2, stops);
			}

			public BrushEx CreateRadialGradientBrush(PointF centerPoint, PointF focusPoint, PointF centerRadius, Color centerColor, Color surroundingColor, IEnumerable<GradientStopColor> stops, RectangleF? brushBounds, Matrix3x2? brushTransform)
			{
				return _canvas.CreateRadialGradientBrush(centerPoint, focusPoint, centerRadius, centerColor, surroundingColor, stops, brushBounds, brushTransform);
			}

			public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
			{
				return _canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
			}

			public PenEx CreatePen(Color color, float width)
			{
				return _canvas.CreatePen(color, width);
			}

			public PenEx CreatePen(Color color)
			{
				return _canvas.CreatePen(color);
			}

			public ImageEx CreateImage(ImageInfo image)
			{
				return _canvas.CreateImage(image);
			}

			public ImageEx CreateImage(ImageInfo image, string cacheID)
			{
				return _canvas.CreateImage(image, cacheID);
			}

			public void IntersectClip(RectangleF rect)
			{
				_canvas.IntersectClip(rect);
			}

			public void IntersectClip(PathEx path)
			{
				_canvas.IntersectClip(path);
			}

			public Matrix3x2 Transform
			{
				get
				{
					return _canvas.Transform;
				}
				set
				{
					_canvas.Transform = value;
				}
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
			/// The x and y offsets are dropped and the image is drawn at the canvas origin, which
			/// suits a bitmap that holds only this item.
			/// </summary>
			public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100f)
			{
				ImageWidth = width;
				ImageHeight = height;
				_canvas.DrawImage(image, 0f, 0f, width, height, opacity);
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

			public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
			{
				_canvas.DrawString(value, font, brush, layoutRectangle, format);
			}
		}
	}
}
