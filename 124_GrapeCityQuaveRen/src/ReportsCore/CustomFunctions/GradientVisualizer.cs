/*
 * Fills a cell area with a two-colour gradient. RenderGradient takes three arguments: a gradient
 * kind name and two colours. It resolves each argument with a fallback and sizes the rectangle
 * through GetImageSize. CreateGradientBrush then builds a linear or radial brush whose geometry
 * depends on the kind, and the brush is disposed after a single FillRectangle.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    internal static class GradientVisualizer
    {
        public enum GradientType
        {
            Horizontal,
            Vertical,
            DiagonalUp,
            DiagonalDown,
            FromCenter,
            FromCorner
        }

        /// <summary>
        /// Linear kinds run from the first colour at the start point to the second at the end
        /// point. The start and end points are left edge to right edge, top to bottom, bottom-left
        /// to top-right, or top-left to bottom-right. A value outside the listed cases leaves the
        /// brush null, which RenderGradient skips.
        /// </summary>
        private static BrushEx CreateGradientBrush(IDrawingCanvas canvas, RectangleF rect, GradientType dt, Color sampleColor1, Color sampleColor2)
        {
            BrushEx brush = null;
            switch (dt)
            {
                case GradientType.DiagonalUp:
                    brush = canvas.CreateLinearGradientBrush(
                        new PointF(rect.Left, rect.Bottom),
                        new PointF(rect.Right, rect.Top),
                        sampleColor1,
                        sampleColor2);
                    break;
                case GradientType.DiagonalDown:
                    brush = canvas.CreateLinearGradientBrush(
                        new PointF(rect.Left, rect.Top),
                        new PointF(rect.Right, rect.Bottom),
                        sampleColor1,
                        sampleColor2);
                    break;
                case GradientType.FromCenter:
                case GradientType.FromCorner:
                    // The radius is half the rectangle's diagonal, so a circle centred in the
                    // rectangle reaches every corner. FromCenter and FromCorner share this brush
                    // and differ only in swapping the two colours.
                    float radius = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height) / 2;
                    PointF origin = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                    brush = canvas.CreateRadialGradientBrush(origin, radius, radius,
                        GradientType.FromCenter == dt ? sampleColor1 : sampleColor2,
                        GradientType.FromCenter == dt ? sampleColor2 : sampleColor1);
                    break;
                case GradientType.Horizontal:
                    brush = canvas.CreateLinearGradientBrush(
                        new PointF(rect.Left, rect.Top),
                        new PointF(rect.Right, rect.Top),
                        sampleColor1,
                        sampleColor2);
                    break;
                case GradientType.Vertical:
                    brush = canvas.CreateLinearGradientBrush(
                        new PointF(rect.Left, rect.Top),
                        new PointF(rect.Left, rect.Bottom),
                        sampleColor1,
                        sampleColor2);
                    break;
            }

            return brush;
        }

        /// <summary>
        /// Matching is case-insensitive. An unknown name, or a null one (whose
        /// ArgumentNullException is an ArgumentException), falls back to Vertical. Enum.Parse also
        /// accepts numeric strings.
        /// </summary>
        private static GradientType GradientFromString(string name)
        {
            try
            {
                return (GradientType) Enum.Parse(typeof(GradientType), name, true);
            }
            catch (ArgumentException)
            {
                // Value not parsed because it is not a valid gradient type
            }

            return GradientType.Vertical;
        }

        /// <summary>
        /// Null or empty input gives the default, as does a string that ToColor rejects with
        /// ArgumentException.
        /// </summary>
        private static Color ColorFromStringWithDefault(object color, Color defaultColor)
        {
            if (color == null) return defaultColor;
            string colorStr = color.ToString();
            if (string.IsNullOrEmpty(colorStr)) return defaultColor;

            try
            {
                return colorStr.ToColor();
            }
            catch (ArgumentException)
            {
                return defaultColor;
            }
        }

        internal static void RenderGradient(RectangleF area, IDrawingCanvas canvas, params object[] args)
        {
            // Any argument count other than three draws nothing.
            if (args == null || args.Length != 3)
                return;
            SizeF size = GetImageSize(area.Width, area.Height);
            if (size.IsEmpty)
                return;
            var gtype = GradientFromString(args[0]?.ToString());
            var col1 = ColorFromStringWithDefault(args[1], Color.White);
            var col2 = ColorFromStringWithDefault(args[2], Color.Black);
            // A transparent end is replaced by the other colour at zero alpha, so the gradient
            // fades that colour out instead of blending toward another hue. Example: col1
            // transparent and col2 red gives a gradient from fully transparent red to opaque red.
            if (col1.IsTransparent())
                col1 = Color.FromArgb(0, col2);
            if (col2.IsTransparent())
                col2 = Color.FromArgb(0, col1);

            //+1 Scales to 'widen' small area to avoid gradient collapsing (e.g resulting in two colores) due to rounding.
            RectangleF rect = new RectangleF(area.Left, area.Top, size.Width + 1, size.Height + 1);
            using (var gradient = CreateGradientBrush(canvas, rect, gtype, col1, col2))
            {
                if (gradient != null)
                    canvas.FillRectangle(gradient, rect);
            }
        }

        /// <summary>
        /// The area size divided by 20 is read as points and returned in twips. SizeF.IsEmpty is
        /// true only when both results are zero, so an area with just one zero side is still drawn.
        /// </summary>
        private static SizeF GetImageSize(float imageWidth, float imageHeight)
        {
            var height = new Length(imageHeight/20f, Length.Unit.Point);
            var width = new Length(imageWidth/20f, Length.Unit.Point);
            return new SizeF(width.ToTwips(), height.ToTwips());
        }
    }
}
