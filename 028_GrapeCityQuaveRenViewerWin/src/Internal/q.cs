/*
 * Sets a Graphics to draw in twips, and reads the screen DPI lazily and caches it.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
    internal static class q 
    {
        public static Graphics TwipsUnit(this Graphics graphics)
        {
            graphics.PageUnit = GraphicsUnit.Point;
            // Points scaled by 1/20 make one unit a twentieth of a point, so 1440 units span an
            // inch. The same Graphics is returned for chaining.
            graphics.PageScale = 1 / 20F;
            return graphics;
        }

        private static PointF _screenResolution;
        public static PointF ScreenResolution
        {
            get
            {
                // IsEmpty is true only while both values are zero, so the measurement runs on the
                // first read.
                if (_screenResolution.IsEmpty)
                    using (var image = new Bitmap(1, 1))
                    using (var g = Graphics.FromImage(image))
                        _screenResolution = new PointF(g.DpiX, g.DpiY);
                return _screenResolution;
            }
        }
    }
}
