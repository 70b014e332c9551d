/*
 * Exposes a layout area that holds an image or chart report item as an image item for the viewer.
 * The constructor rejects any other item kind. It records the item's index and converts the area's
 * rectangle into bounds once, scaled by 1/1440. The nested ImageCanvas wraps a twips-unit canvas
 * created over a GDI+ Graphics. It forwards every drawing call unchanged except DrawImage, which
 * draws at the origin and remembers the size it was asked to draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Numerics;

using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class LayoutAreaImageItem : IImageItem
	{
		/// <summary>
		/// Position of the item, returned unchanged by ItemIndex.
		/// </summary>
		private readonly int _index;
		private readonly IReportItem _item;
		/// <summary>
		/// Area rectangle scaled by 1/1440, fixed at construction and returned by Bounds.
		/// </summary>
		private Rect _bounds;
		private readonly ILayoutArea _area;

		/// <summary>
		/// Decorator over an inner canvas that owns that canvas and disposes it with itself.
		/// </summary>
		private sealed class ImageCanvas : IDrawingCanvas , IDisposable
		{
			private readonly IDrawingCanvas _canvas;

			public ImageCanvas(Graphics g)
			{
				// The inner canvas works in the Graphics' twips unit; no unit override or fonts
				// factory is supplied.
				this._canvas = GraphicsCanvasFactory.Create(GraphicsExtensions.TwipsUnit(g), (GraphicsUnit?) null, (FontsFactory) null);
			}

			/// <summary>
			/// Disposes the inner canvas only when it implements IDisposable.
			/// </summary>
			public void Dispose()
			{
				(this._canvas as IDisposable)?.Dispose();
			}

			/// <summary>
			/// Width last passed to DrawImage; stays 0 until DrawImage is called.
			/// </summary>
			public float ImageWidth { get; private set; }

			public float ImageHeight { get; private set; }

			public TextRenderingHintEx TextRenderingHint { get => this._canvas.TextRenderingHint; set { this._canvas.TextRenderingHint = value; } }

			public SmoothingModeEx SmoothingMode { get => this._canvas.SmoothingMode; set { this._canvas.SmoothingMode = value; } }

			public BrushEx CreateSolidBrush(Color color)
			{
				return this._canvas.CreateSolidBrush(color);
			}

			public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend)
			{
				return this._canvas.CreateLinearGradientBrush(point1, point2, color1, color2, blend);
			}

			public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
			{
				return this._canvas.CreateRadialGradientBrush(centerPoint, radiusX, radiusY, centerColor, surroundingColor);
			}

			public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
			{
				return this._canvas.CreateHatchBrush(hatchStyle, foreColor, backColor);
			}

			public PenEx CreatePen(Color color, float width)
			{
				return this._canvas.CreatePen(color, width);
			}

			public PenEx CreatePen(Color color)
			{
				return this._canvas.CreatePen(color);
			}

			public ImageEx CreateImage(ImageInfo image)
			{
				return this._canvas.CreateImage(image);
			}

			public ImageEx CreateImage(ImageInfo image, string cacheID)
			{
				return this._canvas.CreateImage(image, cacheID);
			}

			public RectangleF ClipBounds
			{
				get
				{
					return this._canvas.ClipBounds;
				}
			}

			public void IntersectClip(RectangleF rect)
			{
				this._canvas.IntersectClip(rect);
			}

			public void IntersectClip(PathEx path)
			{
				this._canvas.IntersectClip(path);
			}

			public Matrix3x2 Transform
			{
				get
				{
					return this._canvas.Transform;
				}
				set
				{
					this._canvas.Transform = value;
				}
			}

			public void PushState()
			{
				this._canvas.PushState();
			}

			public void PopState()
			{
				this._canvas.PopState();
			}

			/// <summary>
			/// The x and y arguments are ignored and the image is drawn at (0, 0) with the
			/// requested size. Each call overwrites ImageWidth and ImageHeight, so they reflect
			/// only the latest image.
			/// </summary>
			public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100f)
			{
				this.ImageWidth = width;
				this.ImageHeight = height;
				this._canvas.DrawImage(image, 0.0f, 0.0f, width, height, opacity);
			}

			public void DrawLine(PenEx pen, PointF x, PointF y)
			{
				this._canvas.DrawLine(pen, x, y);
			}

			public void DrawLines(PenEx pen, PointF[] polyline)
			{
				this._canvas.DrawLines(pen, polyline);
			}

			public void DrawRectangle(PenEx pen, RectangleF rect)
			{
				this._canvas.DrawRectangle(pen, rect);
			}

			public void FillRectangle(BrushEx brush, RectangleF rect)
			{
				this._canvas.FillRectangle(brush, rect);
			}

			public void DrawEllipse(PenEx pen, RectangleF rect)
			{
				this._canvas.DrawEllipse(pen, rect);
			}

			public void FillEllipse(BrushEx brush, RectangleF rect)
			{
				this._canvas.FillEllipse(brush, rect);
			}

			public void DrawPolygon(PenEx pen, PointF[] polygon)
			{
				this._canvas.DrawPolygon(pen, polygon);
			}

			public void FillPolygon(BrushEx brush, PointF[] polygon)
			{
				this._canvas.FillPolygon(brush, polygon);
			}

			public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
			{
				this._canvas.DrawAndFillPath(pen, brush, path);
			}

			public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
			{
				this._canvas.DrawString(value, font, brush, layoutRectangle, format);
			}
		}

		/// <summary>
		/// Throws ArgumentNullException for a null area or item, and ArgumentException when
		/// Acceptable rejects the item.
		/// </summary>
		public LayoutAreaImageItem(int index, ILayoutArea area, IReportItem item)
		{
			if (area == null)
				throw new ArgumentNullException("area");
			if (item == null)
				throw new ArgumentNullException("item");
			if (!LayoutAreaImageItem.Acceptable(item))
				throw new ArgumentException("Unsupported item type:" + item.GetType().ToString());
			this._index = index;
			this._item = item;
			this._area = area;
			// Each edge is divided by 1440; for example, an area at Left 720 with Width 2880 gives
			// X 0.5 and Width 2.0.
			this._bounds = new Rect((double)area.Left, (double)area.Top, (double)area.Width, (double)area.Height).Scale(1.0 / 1440.0);
		}

		public int ItemIndex
		{
			get
			{
				return this._index;
			}
		}

		public Rect Bounds
		{
			get
			{
				return this._bounds;
			}
		}

		/// <summary>
		/// True when the item is an IImage or an IChart; every other item kind is refused.
		/// </summary>
		public static bool Acceptable(IReportItem item)
		{
			if (!(item is IImage))
				return item is IChart;
			return true;
		}
	}
}
