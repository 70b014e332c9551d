using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// A factory class for creating Graphics-based canvas.
    /// </summary>
    public class GraphicsCanvasFactory
    {
        /// <summary>
        /// Creates a Graphics-based canvas.
        /// </summary>
        /// <param name="graphics">graphics object to use as underlying drawing graphics of a canvas.</param>
        /// <param name="graphicsUnit">(optional) new graphics unit to set to the graphics object.</param>
        public static IDrawingCanvas Create(Graphics graphics, GraphicsUnit? graphicsUnit = null, FontsFactory fontsFactory = null)
        {
            // These settings change the caller's Graphics and stay in effect after the canvas is
            // made.
            graphics.InterpolationMode = InterpolationMode.Bicubic;
            if (graphicsUnit != null && graphics.PageUnit != graphicsUnit)
            {
                graphics.PageUnit = graphicsUnit.Value;
                // The scale makes one page unit equal one twip; for Inch it is 1/1440, for Point
                // 1/20.
                graphics.PageScale = 1f / graphics.GetTwipsInUnit();
            }
            return new Canvas(graphics, fontsFactory);
        }
    }
}
