namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
    using System;
    using System.Drawing;
    using System.Numerics;

    /// <summary>
    /// Convert values between twips and current DPI
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Twips are 1/1440 inch, so dots = twips * dpi / 1440.
        /// </summary>
        private const int TwipsPerInch = 1440;
        
        /// <summary>
        /// Convert from dots to twips
        /// </summary>
        /// <param name="x">Value to convert</param>
        /// <param name="dpi">Current DPI</param>
        /// <returns></returns>
        public static float FromValue(float x, float dpi)
        {
            // Dots to twips, rounded to 2 decimals. For example, 96 dots at 96 DPI gives 1440. A
            // dpi of 0 gives infinity.
            return (float)Math.Round(x * TwipsPerInch / dpi, 2);
        }

        /// <summary>
        /// Convert from twips to dots
        /// </summary>
        /// <param name="x">Value to convert</param>
        /// <param name="dpi">Current DPI</param>
        /// <returns></returns>
        public static float ToValue(float x, float dpi)
        {
            // Twips to dots, rounded to 2 decimals. For example, 1000 twips at 96 DPI gives
            // 66.666…, which rounds to 66.67. Round-tripping can drift by the rounding.
            return (float)Math.Round(x * dpi / TwipsPerInch, 2);
        }
    
        /// <summary>
        /// Convert from twips to dots
        /// </summary>
        /// <param name="p">Point to convert</param>
        /// <param name="dpi">Current DPI</param>
        /// <returns></returns>
        public static PointF ToPoint(Vector2 p, float dpi)
        {
            return new PointF(ToValue(p.X, dpi), ToValue(p.Y, dpi));
        }

        /// <summary>
        /// Convert from twips to dots
        /// </summary>
        /// <param name="p">Point to convert</param>
        /// <param name="dpi">Current DPI</param>
        /// <returns></returns>
        public static PointF ToPoint(PointF p, float dpi)
        {
            return new PointF(ToValue(p.X, dpi), ToValue(p.Y, dpi));
        }

        /// <summary>
        /// Convert from twips to dots
        /// </summary>
        /// <param name="s">Size to convert</param>
        /// <param name="dpi">Current DPI</param>
        /// <returns></returns>
        public static SizeF ToSize(SizeF s, float dpi)
        {
            return new SizeF(ToValue(s.Width, dpi), ToValue(s.Height, dpi));
        }

        /// <summary>
        /// Convert from twips to dots
        /// </summary>
        /// <param name="r">Rectangle to convert</param>
        /// <param name="dpi">Current DPI</param>
        /// <returns></returns>
        public static RectangleF ToRect(RectangleF r, float dpi)
        {
            // Each field is rounded separately, so Right (X+Width) can differ slightly from the
            // converted right edge.
            return new RectangleF(ToValue(r.X, dpi), ToValue(r.Y, dpi), ToValue(r.Width, dpi), ToValue(r.Height, dpi));
        }
    }
}
