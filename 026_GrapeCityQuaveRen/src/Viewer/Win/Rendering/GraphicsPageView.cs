/*
 * Base for page views that draw directly onto a GDI+ Graphics. AsCachable wraps a view in a bitmap
 * cache at screen resolution or in a metafile cache, and throws for any other format.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
    internal abstract class GraphicsPageView : PageView, IGraphicsRenderer
    {
        protected GraphicsPageView(DeviceKind device)
            : base(device)
        {
        }

        /// <inheritdoc />
        public abstract void Render(Graphics graphics);

        /// <inheritdoc />
        public override CachedPageView AsCachable(CacheFormat format)
        {
            switch (format)
            {
                case CacheFormat.Bitmap:
                    return new BitmapCachedPageView(this, ScreenResolution);
                case CacheFormat.Metafile:
                    return new MetafileCachedPageView(this);
            }

            throw new NotImplementedException("Caching for this format is not implemented");
        }

        /// <summary>
        /// Read again on each access, so a bitmap cache created later uses the current screen DPI.
        /// </summary>
        public static PointF ScreenResolution =>
            new PointF(SafeGraphics.HorizontalResolution, SafeGraphics.VerticalResolution);
    }
}
