/*
 * Draws one report page, chosen by index, through an image rendering extension onto a GDI+
 * Graphics after rewriting the transform's translation from device pixels into twips. The graphics
 * state is saved first and restored in a finally block, so the rewritten transform never outlives
 * the call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class RdlxPageView : GraphicsPageView
	{
		private readonly int _index;
		private readonly IImageRenderingExtension _renderingExtension;
		private readonly Size _pageSize;

		public RdlxPageView(IImageRenderingExtension renderingExtension,
			int index, Size sizeIn, DeviceKind device)
			: base(device)
		{
			_renderingExtension = renderingExtension;
			_index = index;
			_pageSize = sizeIn;
		}

		public override Size Size { get { return _pageSize; } }

		public override void Render(Graphics graphics)
		{
			var state = graphics.Save();
			try
			{
				Size dpi;
				// Printers use a fixed 100 per inch instead of their reported DPI.
				if (graphics.IsPrinter())
					dpi = new Size(100, 100);
				else
					dpi = new Size(graphics.DpiX, graphics.DpiY);
				lock (graphics)
				{
					// we need to reset transform to handle specified DPI correctly
					var transform = graphics.Transform;
					var offset = new PointF((float)(((transform.OffsetX/dpi.Width)*RdlxPage.TwipsPerInch)),
						(float)((transform.OffsetY/dpi.Height)*RdlxPage.TwipsPerInch));
					// Appending the difference leaves the offset equal to the twip value: at 96
					// DPI, a 96-pixel offset becomes 1440.
					transform.Translate(offset.X - transform.OffsetX, offset.Y - transform.OffsetY, MatrixOrder.Append);
					graphics.Transform = transform;
				}

				_renderingExtension.RenderPage(graphics, _index, (PageReportModel.TargetDeviceKind)Device);
			}
			finally
			{
				graphics.Restore(state);
			}
		}
	}
}
