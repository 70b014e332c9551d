/*
 * Caches a page as a bitmap at a fixed resolution. The first Render call draws the source view
 * into the bitmap, and every later call just copies that image. Dispose drops the bitmap, so the
 * next Render draws it again.
 */
using System;
using System.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
    internal class BitmapCachedPageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
    {
        private readonly GraphicsPageView _originalPage;

        private readonly PointF _resolution;

        private Image _cachedImage;

        public BitmapCachedPageView(GraphicsPageView source, PointF resolution)
            : base(source.Device)
        {
            _originalPage = source;
            _resolution = resolution;
        }

        public override GrapeCity.Viewer.Common.Size Size => _originalPage.Size;

        public override CachedPageView AsCachable(CacheFormat format) => this;

        public override void Dispose()
        {
            _cachedImage?.Dispose();
            _cachedImage = null;
        }

        public void Render(Graphics graphics)
        {
            if (_cachedImage == null)
            {
                // The pixel size is the view size times the resolution, rounded up; for example,
                // 8.5x11 at 96 gives 816x1056.
                _cachedImage = new Bitmap((int)Math.Ceiling(Size.Width * _resolution.X), (int)Math.Ceiling(Size.Height * _resolution.Y));
                using (Graphics buffGraphics = Graphics.FromImage(_cachedImage))
                    _originalPage.Render(buffGraphics);
            }

            // Drawn unscaled at the origin, so the bitmap's own resolution decides how it maps
            // onto the target.
            graphics.DrawImageUnscaled(_cachedImage, 0, 0);
        }

        public Orientation? Orientation => (_originalPage as IOrientedPageView)?.Orientation;
    }
}
