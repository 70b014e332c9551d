/*
 * Rescales a RectangleF by passing X and Width through one function and Y and Height through
 * another; Border uses this for dpi conversion.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
    internal static class RectangleExtensions
    {
        internal static RectangleF TransformRectangle(this RectangleF rect, Func<float, float> transformX, Func<float, float> transformY)
        {
            return new RectangleF(
                transformX(rect.X),
                transformY(rect.Y),
                transformX(rect.Width),
                transformY(rect.Height));
        }
    }
}
