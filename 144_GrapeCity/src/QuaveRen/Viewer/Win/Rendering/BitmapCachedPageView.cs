/*
 * Wraps a GraphicsPageView so the page is drawn once into a bitmap, and later Render calls copy
 * that bitmap. Dispose releases the bitmap, and the next Render rebuilds it. AsCachable returns
 * the instance itself, since it already caches.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Point = GrapeCity.Viewer.Common.Point;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
  internal class BitmapCachedPageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
  {
		private readonly GraphicsPageView _originalPage;
    private readonly Point _resolution;
		private Image _cachedImage;

		public BitmapCachedPageView( GraphicsPageView source, Point resolution )
			: base( source.Device )
		{
			_originalPage = source;
      _resolution = resolution;
		}

		public override Size Size
		{
			get
			{
				return _originalPage.Size;
			}
		}

    public override CachedPageView AsCachable( CacheFormat format )
    {
      return this;
    }

		public override void Dispose()
		{
			if( _cachedImage != null )
				_cachedImage.Dispose();

			_cachedImage = null;
		}

		public void Render( Graphics graphics )
		{
			if( _cachedImage == null )
      {
        // Dimensions round up. For example, a width of 8.5 at an X resolution of 96 gives 816
        // pixels, while 8.51 gives 817.
        _cachedImage = new Bitmap( ( int ) Math.Ceiling( Size.Width * _resolution.X ), ( int ) Math.Ceiling( Size.Height * _resolution.Y ) );
				using( var buffer = Graphics.FromImage( _cachedImage ) )
				{
					_originalPage.Render( buffer );
				}
			}

			// The bitmap is drawn unscaled at the origin, so placement and scaling come from the
			// target graphics' transform.
			graphics.DrawImageUnscaled( _cachedImage, 0, 0 );
		}

    public Orientation? Orientation
    {
      get
      {
        var page = _originalPage as IOrientedPageView;
        // Null when the wrapped page does not expose an orientation.
        return page != null ? page.Orientation : null;
      }
    }
  }
}
