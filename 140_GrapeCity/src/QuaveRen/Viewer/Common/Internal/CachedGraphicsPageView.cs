/*
 * Wraps a GraphicsPageView and draws it once into a bitmap on the first Render, then copies that
 * bitmap on every later call. Size and orientation are read from the wrapped page. Dispose drops
 * the bitmap, so a later Render draws it again.
 */
using System;
using System.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal class CachedGraphicsPageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
	{
		private readonly GraphicsPageView _originalPage;

		private readonly PointF _resolution;

		private Image _cachedImage;

		public CachedGraphicsPageView(GraphicsPageView source, PointF resolution)
			: base(source.Device)
		{
			_originalPage = source;
			_resolution = resolution;
		}

		public override GrapeCity.Viewer.Common.Size Size
		{
			get
			{
				return _originalPage.Size;
			}
		}

		public override CachedPageView AsCachable(CacheFormat format)
		{
			return this;
		}

		public override void Dispose()
		{
			if (_cachedImage != null)
			{
				_cachedImage.Dispose();
			}
			_cachedImage = null;
		}

		public void Render(Graphics graphics)
		{
			if (_cachedImage is null)
			{
				// Pixel size is page size times resolution, rounded up: a width of 8.5 at an X
				// resolution of 96 gives 816, and 8.51 gives 817.
				_cachedImage = new Bitmap((int)Math.Ceiling(Size.Width * _resolution.X), (int)Math.Ceiling(Size.Height * _resolution.Y));
				using (Graphics graphics2 = Graphics.FromImage(_cachedImage))
				{
					_originalPage.Render(graphics2);
				}
			}
			graphics.DrawImageUnscaled(_cachedImage, 0, 0);
		}

		public Orientation? Orientation
		{
			get
			{
				IOrientedPageView orientedPageView = (_originalPage as IOrientedPageView);
				if (orientedPageView != null)
				{
					return orientedPageView.Orientation;
				}
				return null;
			}
		}

		public override bool Equals(object obj)
		{
			CachedGraphicsPageView other = (obj as CachedGraphicsPageView);
			// Resolution is part of equality, so caches of one page at different resolutions are
			// not equal.
			if (other != null && other.Device == base.Device && other.Size == Size && other._resolution == _resolution)
			{
				return other._originalPage.Equals(_originalPage);
			}
			return false;
		}
	}
}
