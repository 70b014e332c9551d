using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Provides helpful methods for dealing with render output.
    /// </summary>
    public static class GraphicsExtensions
    {
        private const int TwipsPerInch = 1440;
        private const int TwipsPerPoint = 20;
        private const float TwipsPerMillimetr = 56.692913f; // 1440 / 25.4;
        
        /// <summary>
        /// Calculates a number of twips per unit in a graphics object.
        /// </summary>
        /// <param name="g">The graphics object</param>
        /// <returns>A number of twips per one unit in the graphics object</returns>
        public static float GetTwipsInUnit(this Graphics g)
        {
            switch (g.PageUnit)
            {
                case GraphicsUnit.Inch:
                    return TwipsPerInch;
                case GraphicsUnit.Point:
                    return TwipsPerPoint;
                case GraphicsUnit.Millimeter:
                    return TwipsPerMillimetr;
                case GraphicsUnit.Document:
                    // Document units are 1/300 inch, so this gives 4.8 twips.
                    return TwipsPerInch / 300f;
                case GraphicsUnit.Display: // This equals 1/300 of an inch if DpiX is 300, or 1/75 of an inch if DpiX is 75
                    // On a printer a Display unit is 1/100 inch (14.4 twips); on a 96 dpi screen
                    // it is one pixel (15 twips).
                    return TwipsPerInch / (g.IsPrinter() ? 100f : g.DpiX);
                case GraphicsUnit.Pixel:
                    // At 96 dpi one pixel is 15 twips.
                    return TwipsPerInch / g.DpiX;
                default:
                    throw new Exception("Unrecognized page unit!");
            }
        }

        /// <summary>
        /// Gets graphic resolution in dots per inch.
        /// </summary>
        /// <param name="graphics">A graphics object</param>
        /// <remarks>This implementation takes PageScale into account that influences the result of original DpiX/Y properties.</remarks>
        public static float GetDpi(this Graphics graphics)
        {
            // Pixel units at 96 dpi with PageScale 1 give 1440 / 15 / 1 = 96; Inch units with
            // PageScale 1/1440 give 1440.
            return TwipsPerInch / GetTwipsInUnit(graphics) / graphics.PageScale;
        }
    }
}
