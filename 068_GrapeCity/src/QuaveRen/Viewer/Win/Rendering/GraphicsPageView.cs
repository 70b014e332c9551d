/*
 * Defines the base for pages that draw themselves onto a System.Drawing Graphics, and a
 * metafile-backed cache for them. AsCachable chooses the cache wrapper: a metafile, or a bitmap at
 * ScreenResolution. MetafileCachedPageView records the wrapped page's drawing into an EMF+
 * metafile on its first Render and replays that metafile on later calls. Dispose drops the
 * recording.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
	internal abstract class GraphicsPageView : PageView, IGraphicsRenderer
	{
		public abstract void Render(Graphics graphics);

		public static PointF ScreenResolution
		{
			get
			{
				// This is read fresh on each access. The bitmap cache receives it as an argument,
				// while the metafile cache reads the same SafeGraphics values directly.
				return new PointF(SafeGraphics.HorizontalResolution, SafeGraphics.VerticalResolution);
			}
		}

		protected GraphicsPageView(DeviceKind device)
			: base(device)
		{
		}

		public override CachedPageView AsCachable(CacheFormat format)
		{
			switch (format)
			{
				case CacheFormat.Metafile:
					return new MetafileCachedPageView(this);
				case CacheFormat.Bitmap:
					return new BitmapCachedPageView(this, ScreenResolution);
				default:
					// Any format other than Metafile or Bitmap throws, so a new CacheFormat value
					// needs a case here.
					throw new System.NotImplementedException("Caching for this format is not implemented");
			}
		}
	}

	internal class MetafileCachedPageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
	{
		public MetafileCachedPageView(GraphicsPageView view)
			: base(view.Device)
		{
			_view = view;
		}

		readonly GraphicsPageView _view;

		Image _image;

		public override GrapeCity.Viewer.Common.Size Size
		{
			get { return _view.Size; }
		}

		public override CachedPageView AsCachable(CacheFormat format)
		{
			// The view is already cached, so it returns itself for any format.
			return this;
		}

		public override void Dispose()
		{
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}

		public void Render(System.Drawing.Graphics graphics)
		{
			if (_image == null)
			{
				using (MemoryStream stream = new MemoryStream())
				using (Graphics tempGraphics = Graphics.FromHwnd(System.IntPtr.Zero))
				{
					// The frame rectangle is the page size scaled by the horizontal and vertical
					// resolution, in pixels. EmfPlusOnly means only GDI+ records are written.
					_image = new Metafile(stream, tempGraphics.GetHdc(),
						new RectangleF(System.Drawing.Point.Empty, Size.Scale(
							SafeGraphics.HorizontalResolution,
							SafeGraphics.VerticalResolution).ToSystem()), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
					using (Graphics g = Graphics.FromImage(_image))
					{
						// These quality settings apply while the page is recorded, so they shape
						// every later replay.
						g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
						g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
						_view.Render(g);
					}
					// The HDC obtained from GetHdc is released only after recording ends and
					// before tempGraphics is disposed.
					tempGraphics.ReleaseHdc();
				}
			}
			graphics.DrawImage(_image, System.Drawing.Point.Empty);
		}

		public GrapeCity.Viewer.Common.Model.PageSetup.Orientation? Orientation
		{
			get
			{
				var page = _view as IOrientedPageView;
				return page == null ? (GrapeCity.Viewer.Common.Model.PageSetup.Orientation?)null : page.Orientation;
			}
		}
	}
}
