using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Tools
{
    static class GraphicsExtensions
    {
        /// <summary>
        /// Sets the page units to twips (1/20 of a point).
        /// </summary>
        /// <returns>The same graphics instance</returns>
        public static Graphics TwipsUnit(this Graphics graphics)
        {
            graphics.PageUnit = GraphicsUnit.Point;
            // With Point units, a scale of 0.05 makes one unit 1/20 point, so 1440 units equal 72
            // points, one inch.
            graphics.PageScale = 0.05f;  // PageScale (20 * 0.05 = 1)
            return graphics;
        } // TwipsUnit
    } // class
} // namespace
