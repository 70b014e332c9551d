/*
 * Holds rendering DPI values: a fixed render DPI of 96 and a screen DPI that is read from a 1x1
 * bitmap's graphics on first access and then cached.
 */
using System.Drawing;
using WpfGeometry = System.Windows.Media.Geometry;

namespace GrapeCity.QuaveRen
{
    internal static class RenderGlobals
    {
        public const int RenderDpi = 96;
        public static float _screenDpi = -1;
        public static float ScreenDpi
        {
            get
            {
                // A negative value marks the cache as not yet read. Only the horizontal DPI is
                // stored.
                if (_screenDpi < 0)
                    using (var img = new Bitmap(1, 1))
                    using (var graph = Graphics.FromImage(img))
                        _screenDpi = graph.DpiX;
                return _screenDpi;
            }
        }
    }
}
