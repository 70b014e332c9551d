/*
 * Wraps a layout area holding an image or chart report item as a viewer image item whose bounds
 * are in inches. The constructor checks the item type and converts the area's twip rectangle.
 * GetImage rasterizes at the requested DPI: images go through the item's graphics renderer onto a
 * new bitmap, and charts come back as PNG streams. For auto-sized images, each render replaces the
 * bounds with the canvas's final size, so Bounds read before and after GetImage can differ.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class LayoutAreaImageItem: IImageItem
	{
		private readonly int _index;
		private readonly IReportItem _item;
		private Rect _bounds;
		private readonly ILayoutArea _area;
		public LayoutAreaImageItem(int index, ILayoutArea area, IReportItem item)
		{
			if (area == null)
				throw new ArgumentNullException(nameof(area));
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			if (!Acceptable(item))
				throw new ArgumentException("Unsupported item type:" + item.GetType());

			// item size from twips to inches
			_bounds = new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1.0 / 1440);
			_index = index;
			_item = item;
			_area = area;
		}

		public int ItemIndex
		{
			get { return _index; }
		}

		public Rect Bounds
		{
			get { return _bounds; }
		}

		public IDisposable GetImage(float dpiX, float dpiY)
		{
			var img = _item as IImage;
			if (img != null)
			{
				// Pixel size is the item size in inches times the DPI, truncated, so 1.5 inches at
				// 96 DPI gives 144 pixels.
				var w = (int)(_item.Width.ToInches() * dpiX);
				var h = (int)(_item.Height.ToInches() * dpiY);
				var result = new Bitmap(w, h);
				using (var gr = Graphics.FromImage(result))
				{
					// Points at a scale of 1/20 make one drawing unit a twip, matching the area's
					// twip coordinates.
					gr.PageUnit = GraphicsUnit.Point;
					gr.PageScale = 0.05f; // 1/20 - from twips to points
					var canvas = GraphicsCanvasFactory.CreateImage(gr);
					var ctx = new ImageRenderContext(canvas);
					var renderer = (IGraphicsRenderer)_item.GetRenderer(typeof(IGraphicsRenderer));
					renderer.Render(ctx, _area);
					if (img.Sizing == ImageSizing.AutoSize)
					{
						var tmpCanvas = canvas as IFinalImageSize;
						var newW = tmpCanvas.FinalWidth;
						var newH = tmpCanvas.FinalHeight;

						// The final canvas size is taken in twips, like the area, and scaled to
						// inches by 1/1440.
						_bounds = new Rect(_area.Left, _area.Top, newW, newH).Scale(1.0 / 1440);
					}
				}
				return result;
			}
			var chart = _item as IChart;
			if (chart != null)
			{
				Stream stream;
				// The lock keeps SetDpi and GetImage together, so concurrent calls on one chart
				// cannot render with another caller's DPI.
				lock (chart)
				{
					chart.SetDpi((int)dpiX, (int)dpiY);
					stream = chart.GetImage(ImageType.Png);
				}
				return Image.FromStream(stream);
			}
			return null;
		}

		/// <summary>
		/// The constructor uses this check to reject any item that GetImage could not draw.
		/// </summary>
		public static bool Acceptable(IReportItem item)
		{
			return item is IImage || item is IChart;
		}
	}
}
