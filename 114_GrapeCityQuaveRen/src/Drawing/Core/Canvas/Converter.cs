/*
 * Converts between twips and device units at a given DPI, rounding each result to two decimals.
 * The point, size and rectangle helpers apply ToValue to every component separately.
 */
using System;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
    public static class Converter
    {
        private const int TwipsPerInch = 1440;

        /// <summary>
        /// A device value becomes twips, so 96 at 96 DPI gives 1440. A dpi of zero gives infinity
        /// or NaN.
        /// </summary>
        public static float FromValue(float x, float dpi)
        {
            return (float)Math.Round(x * TwipsPerInch / dpi, 2);
        }

        /// <summary>
        /// Twips become a device value, so 720 twips at 96 DPI gives 48.
        /// </summary>
        public static float ToValue(float x, float dpi)
        {
            return (float)Math.Round(x * dpi / TwipsPerInch, 2);
        }

        public static PointF ToPoint(Vector2 p, float dpi)
        {
            return new PointF(ToValue(p.X, dpi), ToValue(p.Y, dpi));
        }

        public static PointF ToPoint(PointF p, float dpi)
        {
            return new PointF(ToValue(p.X, dpi), ToValue(p.Y, dpi));
        }

        public static SizeF ToSize(SizeF twipsSize, float dpi)
        {
            return new SizeF(ToValue(twipsSize.Width, dpi), ToValue(twipsSize.Height, dpi));
        }

        public static RectangleF ToRect(RectangleF r, float dpi)
        {
            return new RectangleF(ToValue(r.X, dpi), ToValue(r.Y, dpi), ToValue(r.Width, dpi), ToValue(r.Height, dpi));
        }
    }
}
