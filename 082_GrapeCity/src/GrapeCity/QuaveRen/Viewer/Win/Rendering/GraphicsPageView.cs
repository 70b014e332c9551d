using System.Drawing;
using GrapeCity.Viewer.Common;
using Point = GrapeCity.Viewer.Common.Point;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
	/// <summary>
	/// Represents a page view that can be rendered to a <see cref="Graphics"/> object.
	/// </summary>
	internal abstract class GraphicsPageView : PageView, IGraphicsRenderer
	{

		/// <summary>
		/// Renders the page using the specified <see cref="Graphics"/> object.
		/// </summary>
		/// <param name="graphics">The graphics object to render to.</param>
		public abstract void Render(Graphics graphics);

		/// <summary>
		/// Constructs a new page view for the given device kind.
		/// </summary>
		/// <param name="device">Kind of the device.</param>
		protected GraphicsPageView(DeviceKind device) : base(device)
		{

		}

		/// <summary>
		/// Measured once on first use and then reused for every later call, so it never tracks a
		/// change of display settings.
		/// </summary>
		private static Point? __screenResolution;

		/// <summary>
		/// Gets a system <see cref="Graphics"/> object resolution.
		/// </summary>
		public static Point ScreenResolution
		{
			get
			{
				if (!__screenResolution.HasValue)
				{
					// A 1x1 bitmap is used only to read the default GDI+ resolution without
					// needing a window or device context.
					using (var bmp = new Bitmap(1, 1))
					{
						__screenResolution = new Point(bmp.HorizontalResolution, bmp.VerticalResolution);
					}
				}
				return __screenResolution.Value;
			}
		}

		/// <summary>
		/// Metafile keeps vector output; bitmap rasterizes at the screen resolution. Any other
		/// format throws NotImplementedException.
		/// </summary>
		public override CachedPageView AsCachable(GrapeCity.Viewer.Common.Implementation.CacheFormat format)
		{
			switch (format)
			{
				case GrapeCity.Viewer.Common.Implementation.CacheFormat.Metafile:
					return new MetafileCachedPageView(this);
				case GrapeCity.Viewer.Common.Implementation.CacheFormat.Bitmap:
					return new BitmapCachedPageView(this, ScreenResolution);
				default:
					throw new System.NotImplementedException("Caching for this format is not implemented");
			}
		}
	}
}
