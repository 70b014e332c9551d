/*
 * Fills a rectangle with a two-colour gradient whose direction or shape is chosen by name.
 * DrawGradientFill takes exactly three arguments: a gradient name, a first colour and a second
 * colour. It sizes the fill from the area, resolves the name with ConvertTypeNameToGradient and
 * the colours with ConvertToColor, then gets a linear or radial brush from CreateGradientBrush and
 * fills with it. An unparsable name falls back to Vertical, and unparsable colours fall back to
 * white and black.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Helper drawing functions for GradientFill images
    /// </summary>
    internal static class GradientRenderer
    {
        /// <summary>
        /// These are the names parsed, ignoring case, from the first argument.
        /// </summary>
        public enum GradientType
        {
            Horizontal = 0,

            Vertical = 1,

            DiagonalUp = 2,

            DiagonalDown = 3,

            FromCenter = 4,

            FromCorner = 5
        }

        private static BrushEx CreateGradientBrush(IDrawingCanvas canvas, RectangleF rect, GradientType dt, Color sampleColor1, Color sampleColor2)
        {
            BrushEx rslt = null;

            switch (dt)
            {
                // Runs from bottom-left to top-right; DiagonalDown runs from top-left to
                // bottom-right.
                case GradientType.DiagonalUp:
                    rslt = canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Top), sampleColor1, sampleColor2);
                    break;
                case GradientType.DiagonalDown:
                    rslt = canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom), sampleColor1, sampleColor2);
                    break;
                case GradientType.FromCenter:
                case GradientType.FromCorner:
                    {
                        // Half the diagonal, so the circle reaches the corners: a 300 by 400
                        // rectangle gives radius 250.
                        float radius = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height) / 2;
                        PointF center = new PointF(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
                        // FromCorner uses the same centre and radius as FromCenter, with the two
                        // colours swapped.
                        rslt = canvas.CreateRadialGradientBrush(center, radius, radius, dt == GradientType.FromCenter ? sampleColor1 : sampleColor2, dt == GradientType.FromCenter ? sampleColor2 : sampleColor1);
                        break;
                    }
                case GradientType.Horizontal:
                    rslt = canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), sampleColor1, sampleColor2);
                    break;
                case GradientType.Vertical:
                    rslt = canvas.CreateLinearGradientBrush(new PointF(rect.Left, rect.Top), new PointF(rect.Left, rect.Bottom), sampleColor1, sampleColor2);
                    break;
            }

            return rslt;
        }

        /// <summary>
        /// For a null name, Enum.Parse throws ArgumentNullException, which is a subclass of
        /// ArgumentException, so a missing first argument also gives Vertical.
        /// </summary>
        private static GradientType ConvertTypeNameToGradient(string name)
        {
            try
            {
                return (GradientType)Enum.Parse(typeof(GradientType), name, true);
            }
            catch (ArgumentException) { };

            return GradientType.Vertical;
        }

        /// <summary>
        /// Unlike the colour scale helper, this returns an empty Color from ToColor as it is. Only
        /// null, empty text or an ArgumentException give defaultColor.
        /// </summary>
        private static Color ConvertToColor(object color, Color defaultColor)
        {
            if (color == null)
                return defaultColor;

            string colorValue = color.ToString();
            if (string.IsNullOrEmpty(colorValue))
                return defaultColor;

            try
            {
                return ColorExtension.ToColor(colorValue);
            }
            catch (ArgumentException)
            {
                return defaultColor;
            }
        }

        internal static void DrawGradientFill(RectangleF area, IDrawingCanvas canvas, params object[] args)
        {
            if (args != null && args.Length == 3)
            {
                SizeF imageSize = ScaleSize(area.Width, area.Height);
                if (imageSize.IsEmpty)
                    return;

                GradientType gType = ConvertTypeNameToGradient(args[0]?.ToString());

                Color clColor1 = ConvertToColor(args[1], Color.White);
                Color clColor2 = ConvertToColor(args[2], Color.Black);

                // A transparent end takes the other colour's RGB at alpha 0, so the blend fades
                // opacity instead of passing through the transparent colour's own RGB. The second
                // check sees the already adjusted first colour, so two transparent ends both end
                // up at alpha 0.
                if (clColor1.IsTransparent())
                    clColor1 = Color.FromArgb(0, clColor2);

                if (clColor2.IsTransparent())
                    clColor2 = Color.FromArgb(0, clColor1);

                // The fill is one unit larger each way than the scaled size.
                RectangleF gradientFillArea = new RectangleF(area.Left, area.Top, imageSize.Width + 1, imageSize.Height + 1);

                // A using statement accepts a null brush, and the null check then skips the fill.
                using (var brush = CreateGradientBrush(canvas, gradientFillArea, gType, clColor1, clColor2))
                    if (brush != null)
                        canvas.FillRectangle(brush, gradientFillArea);
            }
        }

        /// <summary>
        /// Reads the area as twips and converts it to points and back, so the size equals the
        /// input: 1440 / 20 = 72 points = 1440 twips. Zero width and height give an empty size,
        /// which cancels the draw.
        /// </summary>
        private static SizeF ScaleSize(float imageWidth, float imageHeight)
        {
            // Scaling mode is 'Fit'
            Length heightINCH = new Length(imageHeight / 20f, Length.Unit.Points);
            Length widthINCH = new Length(imageWidth / 20f, Length.Unit.Points);
            return new SizeF(widthINCH.ToTwips(), heightINCH.ToTwips());
        }
    }
}
