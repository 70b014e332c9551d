/*
 * Returns a RectangleF with the same position and size; since RectangleF is a struct, the result
 * is an independent value.
 */
using System.Drawing;

namespace DataVisualization
{
    internal static class RectangleFExtension
    {
        public static RectangleF clone(this RectangleF rect)
        {
            return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
