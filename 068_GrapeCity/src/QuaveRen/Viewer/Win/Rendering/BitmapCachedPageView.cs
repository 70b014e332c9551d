/*
 * Wraps a GraphicsPageView so that its drawing is rendered once into a bitmap, and later Render
 * calls only copy that bitmap. The bitmap is built lazily on the first Render, and Dispose
 * releases it. Size and orientation are passed through from the wrapped page.
 */
using System;
using System.Drawing;
using GrapeCity.Viewer.Common; using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
	internal class BitmapCachedPageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
	{
		public BitmapCachedPageView(GraphicsPageView source, PointF resolution)
			: base(source.Device)
		{
			_originalPage = source;
			_resolution = resolution;
		}

		readonly GraphicsPageView _originalPage;
		readonly PointF _resolution;
		Image _cachedImage;

		public override GrapeCity.Viewer.Common.Size Size
		{
			get { return _originalPage.Size; }
		}

		public override CachedPageView AsCachable(GrapeCity.Viewer.Common.Implementation.CacheFormat format)
		{
			// The view is already a cache, so it returns itself whatever format is asked for.
			return this;
		}

		public override void Dispose()
		{
			if (_cachedImage != null)
			{
				_cachedImage.Dispose();
				_cachedImage = null;
			}
		}

		public void Render(System.Drawing.Graphics graphics)
		{
			if (_cachedImage == null)
			{
				// Pixel size is the page size times the resolution, rounded up: a width of 8.5 at
				// 96 gives 816, and 8.51 gives ceil(816.96) = 817.
				_cachedImage = new Bitmap((int)Math.Ceiling(Size.Width * _resolution.X), (int)Math.Ceiling(Size.Height * _resolution.Y));
				using (var gr = Graphics.FromImage(_cachedImage))
				    _originalPage.Render(gr);
			}
			// The bitmap is already at device pixel size, so it is drawn unscaled at the origin.
			graphics.DrawImageUnscaled(_cachedImage, 0, 0);
		}

		public Orientation? Orientation
		{
			get
			{
				var page = _originalPage as IOrientedPageView;
				return page == null ? (Orientation?)null : page.Orientation;
			}
		}
	}
}
