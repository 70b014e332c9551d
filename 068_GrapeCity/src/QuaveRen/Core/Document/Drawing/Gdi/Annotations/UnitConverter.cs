using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    /// <summary>
    /// Provides utility converting methods;
    /// </summary>
    internal class UnitConverter
    {
        /// <summary>
        /// Zoom factor.
        /// </summary>
        protected const float PercentScale = 100;

        /// <summary>
        /// Converts the device independent bounds to screen device dependent bounds.
        /// </summary>
        /// <param name="b">The device independent bounds.</param>
        /// <returns>Returns the screen device dependent bounds.</returns>
        public static System.Drawing.RectangleF ToPageRect(RectangleF b)
        {
            // This uses the fixed page scale instead of the device DPI, so the result is the same
            // on every surface.
            return RectangleF.FromLTRB(
                    b.X * AnnotationDefaults.bcam,
                    b.Y * AnnotationDefaults.bcan,
                    b.Right * AnnotationDefaults.bcam,
                    b.Bottom * AnnotationDefaults.bcan);
        }

        /// <summary>
        /// Converts the device independent bounds to device dependent bounds.
        /// </summary>
        /// <param name="g">The Graphic object.</param>
        /// <param name="b">The device independent bounds.</param>
        /// <returns>Returns the device dependent bounds.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="g" /> is <c>null</c>.</exception>
        public static RectangleF ToDeviceRect(Graphics g, RectangleF b)
        {
            if (g == null) {
                throw new ArgumentNullException(nameof(g));
            }

            // This multiplies by the surface DPI, so the input is in inches. For example, at 96
            // DPI a 1x0.5 inch box becomes 96x48 px.
            return RectangleF.FromLTRB(
                    b.X * g.DpiX,
                    b.Y * g.DpiY,
                    b.Right * g.DpiX,
                    b.Bottom * g.DpiY);
        }

        /// <summary>
        /// Converts device independent bounds to device dependent bounds in drawing render.
        /// </summary>
        /// <param name="b">The device independent bounds.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> then the drawing is performed on designer surface (100%).</param>
        /// <returns>Returns the device dependent bounds.</returns>
        public static RectangleF ScaleRect(RectangleF b, bool isAnnotationGroup)
        {
            // Inside a group the scale is a fixed 100 per unit; otherwise it is the page scale,
            // with no dependence on the surface.
            return RectangleF.FromLTRB(
                        b.X * ((isAnnotationGroup) ? UnitConverter.PercentScale : AnnotationDefaults.bcam),
                        b.Y * ((isAnnotationGroup) ? UnitConverter.PercentScale : AnnotationDefaults.bcan),
                        b.Right * ((isAnnotationGroup) ? UnitConverter.PercentScale : AnnotationDefaults.bcam),
                        b.Bottom * ((isAnnotationGroup) ? UnitConverter.PercentScale : AnnotationDefaults.bcan));
        }

        /// <summary>
        /// Converts the device independent bounds to device dependent bounds.
        /// </summary>
        /// <param name="g">The Graphic object.</param>
        /// <param name="b">The device independent bounds.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> then the drawing is performed on designer surface (100%).</param>
        /// <returns>Returns the device dependent bounds.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="g" /> is <c>null</c>.</exception>
        public static RectangleF ToScaledRect(Graphics g, RectangleF b, bool isAnnotationGroup)
        {
            if (g == null) {
                throw new ArgumentNullException(nameof(g));
            }

            // Inside a group the scale is a fixed 100 per unit regardless of DPI; otherwise it is
            // the surface DPI. For example, X = 0.5 gives 50 in a group or 48 at 96 DPI.
            return RectangleF.FromLTRB(
                        b.X * ((isAnnotationGroup) ? UnitConverter.PercentScale : g.DpiX),
                        b.Y * ((isAnnotationGroup) ? UnitConverter.PercentScale : g.DpiY),
                        b.Right * ((isAnnotationGroup) ? UnitConverter.PercentScale : g.DpiX),
                        b.Bottom * ((isAnnotationGroup) ? UnitConverter.PercentScale : g.DpiY));
        }

        /// <summary>
        /// Converts the device independent location to device dependent point.
        /// </summary>
        /// <param name="pt">The device independent point.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> then the drawing is performed on designer surface (100%).</param>
        /// <returns>Returns the device dependent point.</returns>
        public static PointF ScalePoint(PointF pt, bool isAnnotationGroup)
        {
            // PointF.Empty, which is (0,0), is returned as it is. Any scale maps zero to zero, so
            // the result is the same.
            return (pt != PointF.Empty) ?
                    new PointF(pt.X * ((isAnnotationGroup) ? UnitConverter.PercentScale : AnnotationDefaults.bcam), pt.Y * ((isAnnotationGroup) ? UnitConverter.PercentScale : AnnotationDefaults.bcan))
                  : PointF.Empty;
        }

        /// <summary>
        /// Converts the device independent location to device dependent point.
        /// </summary>
        /// <param name="g">The Graphic object.</param>
        /// <param name="pt">The device independent point.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> then the drawing is performed on designer surface (100%).</param>
        /// <returns>Returns the device dependent point.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="g" /> is <c>null</c>.</exception>
        public static PointF ToDevicePoint(Graphics g, PointF pt, bool isAnnotationGroup)
        {
            if (g == null) {
                throw new ArgumentNullException(nameof(g));
            }

            // A zero point maps to itself, as in ScalePoint; a null graphics object still throws
            // first.
            return (pt != PointF.Empty) ?
                    new PointF(pt.X * ((isAnnotationGroup) ? UnitConverter.PercentScale : g.DpiX), pt.Y * ((isAnnotationGroup) ? UnitConverter.PercentScale : g.DpiY))
                  : PointF.Empty;
        }

        /// <summary>
        /// Converts the device independent value to device dependent value.
        /// </summary>
        /// <param name="val">The device independent value.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> then the convertion is on designer surface (100%).</param>
        /// <returns>Returns the device dependent value.</returns>
        public static int ToDeviceInt(float val, bool isAnnotationGroup)
        {
            // Convert.ToInt32 rounds halves to even, so 0.025 at a scale of 100 gives 2, not 3.
            // Only the horizontal page scale is used here, for both axes.
            return Convert.ToInt32(val * ((isAnnotationGroup) ? UnitConverter.PercentScale : AnnotationDefaults.bcam));
        }

        /// <summary>
        /// Converts the device independent location to device dependent point.
        /// Used in cases where the Graphic object is not available.
        /// </summary>
        /// <param name="pt">The device independent point.</param>
        /// <returns>Returns the device dependent point.</returns>
        public static PointF ToPagePoint(PointF pt)
        {
            return (pt != PointF.Empty) ?
                   new PointF(pt.X * AnnotationDefaults.bcam, pt.Y * AnnotationDefaults.bcan)
                 : PointF.Empty;
        }

        /// <summary>
        /// Converts the device dependent location to device independent point.
        /// </summary>
        /// <param name="pt">The device dependent point.</param>
        /// <returns>Returns the device independent point.</returns>
        public static PointF ToLogicalPoint(PointF pt)
        {
            // This is the inverse of ToPagePoint; a page point converts back to the same logical
            // point, apart from float rounding.
            return (pt != PointF.Empty) ?
                   new PointF(pt.X / AnnotationDefaults.bcam, pt.Y / AnnotationDefaults.bcan)
                 : PointF.Empty;
        }

        /// <summary>
        /// Converts the device dependent bounds to device independent bounds.
        /// </summary>
        /// <param name="b">The device dependent bounds.</param>
        /// <returns>Returns the device independent bounds.</returns>
        public static System.Drawing.RectangleF ToLogicalRect(RectangleF b)
        {
            // This is the inverse of ToPageRect, dividing each edge by the page scale.
            return RectangleF.FromLTRB(
                    b.X / AnnotationDefaults.bcam,
                    b.Y / AnnotationDefaults.bcan,
                    b.Right / AnnotationDefaults.bcam,
                    b.Bottom / AnnotationDefaults.bcan);
        }

        /// <summary>
        /// Converts the device independent dimmension to designer device dependent value.
        /// </summary>
        /// <param name="g">The Graphic object.</param>
        /// <param name="val">The value.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> then the convertion is done on the designer surface.</param>
        /// <returns>Returns the device dependent value.</returns>
        public static float ToDeviceHeight(Graphics g, float val, bool isAnnotationGroup)
        {
            // Unlike the other converters, a null graphics object does not throw; the page scale
            // is used instead of DPI.
            return (g) == null ? val * (isAnnotationGroup ? UnitConverter.PercentScale : AnnotationDefaults.bcan) : val * (isAnnotationGroup ? UnitConverter.PercentScale : g.DpiY);
        }

        /// <summary>
        /// Converts the device independent dimmension to designer device dependent value.
        /// </summary>
        /// <param name="g">The Graphic object.</param>
        /// <param name="val">The value.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> then the convertion is done on the designer surface.</param>
        /// <returns>Returns the device dependent value.</returns>
        public static float ToDeviceWidth(Graphics g, float val, bool isAnnotationGroup)
        {
            // This is the horizontal counterpart of ToDeviceHeight, with the same fallback to the
            // page scale when no graphics object is given.
            return (g == null)? val * (isAnnotationGroup ? UnitConverter.PercentScale : AnnotationDefaults.bcam) : val * (isAnnotationGroup ? UnitConverter.PercentScale : g.DpiX);
        }
    }
}
