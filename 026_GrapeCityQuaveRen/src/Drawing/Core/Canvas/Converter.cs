/*
 * Converts between twips (1440 per inch) and device units at a given dpi, rounding every result to
 * two decimals. The point, size and rectangle helpers convert each component separately with
 * ToValue.
 */
using System;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
    /// <summary>
    /// Converter graphic values from twips to pixels and vice versa.
    /// </summary>
    public static class Converter
    {
        private const int TwipsPerInch = 1440;

        /// <summary>
        /// Device units to twips: 96 at 96 dpi gives 96 * 1440 / 96 = 1440.
        /// </summary>
        public static float FromValue(float x, float dpi)
        {
            return (float)Math.Round((x * TwipsPerInch) / dpi, 2);
        }

        /// <summary>
        /// Twips to device units: 720 at 150 dpi gives 720 * 150 / 1440 = 75.
        /// </summary>
        public static float ToValue(float x, float dpi)
        {
            return (float)Math.Round((x * dpi) / TwipsPerInch, 2);
        }

        public static PointF ToPoint(this Vector2 p, float dpi)
        {
            return new PointF(ToValue(p.X, dpi), ToValue(p.Y, dpi));
        }

        public static PointF ToPoint(this PointF p, float dpi)
        {
            return new PointF(ToValue(p.X, dpi), ToValue(p.Y, dpi));
        }

        public static SizeF ToSize(SizeF s, float dpi)
        {
            return new SizeF(ToValue(s.Width, dpi), ToValue(s.Height, dpi));
        }

        public static RectangleF ToRect(this RectangleF r, float dpi)
        {
            return new RectangleF(ToValue(r.X, dpi), ToValue(r.Y, dpi), ToValue(r.Width, dpi), ToValue(r.Height, dpi));
        }
    }
}
