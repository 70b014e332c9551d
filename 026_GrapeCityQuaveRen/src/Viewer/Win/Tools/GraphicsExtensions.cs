/*
 * Switches a Graphics object's page coordinates to twips and returns the same object for chaining.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


namespace GrapeCity.QuaveRen.Viewer.Win.Tools
{
    internal static class GraphicsExtensions
    {
        public static Graphics TwipsUnit(this Graphics graphics)
        {
            graphics.PageUnit = GraphicsUnit.Point;
            // A scale of 0.05 makes one unit a twentieth of a point, so 1440 units equal 72
            // points, one inch.
            graphics.PageScale = 0.05f;
            return graphics;
        }
    }
}
