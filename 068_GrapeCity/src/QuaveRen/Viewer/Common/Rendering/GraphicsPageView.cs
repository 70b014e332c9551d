/*
 * Base for page views that draw themselves onto a GDI+ Graphics and can be wrapped in a cached
 * form, either a bitmap at screen resolution or a metafile.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Common.Tools;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.QuaveRen.Viewer.Common.Rendering
{
	public abstract class GraphicsPageView : PageView, IGraphicsRenderer
	{
		public static PointF ScreenResolution => GraphicsExtensions.ScreenResolution;

		protected GraphicsPageView(DeviceKind device)
			: base(device)
		{
		}

		public abstract void Render(Graphics graphics);

		/// <summary>
		/// Bitmap caching rasterises at the current screen resolution. Formats other than Bitmap
		/// and Metafile throw NotImplementedException.
		/// </summary>
		public override CachedPageView AsCachable(CacheFormat format)
		{
			switch (format)
			{
				case CacheFormat.Bitmap:
					return new BitmapCachedPageView(this, ScreenResolution);

				case CacheFormat.Metafile:
					return new MetafileCachedPageView(this);

				default:
					throw new NotImplementedException("Caching for this format is not implemented");
			}
		}
	}
}
