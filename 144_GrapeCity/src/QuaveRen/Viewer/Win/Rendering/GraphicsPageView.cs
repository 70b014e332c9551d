/*
 * Base for page views that draw onto a GDI+ Graphics. It can cache them as a metafile or as a
 * bitmap at the screen resolution, which is read once and kept.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using GrapeCity.Viewer.Common;
	using GrapeCity.Viewer.Common.Implementation;
	using Point = GrapeCity.Viewer.Common.Point;

	internal abstract class GraphicsPageView : PageView, IGraphicsRenderer
	{
		public abstract void Render(Graphics graphics);

		protected GraphicsPageView(DeviceKind device) : base(device)
		{
		}

		private static Point? __screenResolution;

		public static Point ScreenResolution
		{
			get
			{
				// A new 1x1 bitmap carries the display's DPI, so its resolution is read and the
				// bitmap is then disposed.
				if (!__screenResolution.HasValue)
				{
					// get screen resolution
					using (var bmp = new Bitmap(1, 1))
					{
						__screenResolution = new Point(bmp.HorizontalResolution, bmp.VerticalResolution);
					}
				}

				return __screenResolution.Value;
			}
		}

		public override CachedPageView AsCachable(CacheFormat format)
		{
			// Only the metafile and bitmap formats are supported; any other value throws.
			switch (format)
			{
				case CacheFormat.Metafile:
					return new MetafileCachedPageView(this);
				case CacheFormat.Bitmap:
					return new BitmapCachedPageView(this, ScreenResolution);
				default:
					throw new NotImplementedException("Caching for this format is not implemented");
			}
		}
	}
}
