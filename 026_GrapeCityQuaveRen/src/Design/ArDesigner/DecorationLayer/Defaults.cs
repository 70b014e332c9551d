/*
 * Holds the shared colours, pen and minimum size used by the decorations, and picks helper colours
 * that stand out against a section background.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    static class Defaults
    {
        /// <summary>
        /// This is the width of the shared decoration pen.
        /// </summary>
        public const int DecorationPenWidth = 2;

		private static readonly Color DefaultDecorationColor = Color.DimGray;
        static readonly Color _baselineColor = Color.Magenta;
        static readonly Color _boundslineColor = Color.Blue;
        static readonly SizeF _minimalControlSize = new SizeF(0.1f, 0.1f);
        public static readonly Color SizeBorderColor = Color.DarkSeaGreen;
        static readonly Color DimensionHelperColor = Color.CornflowerBlue;

        /// <summary>
        /// The pen is created on first use and then returned to every caller, so callers must
        /// neither dispose nor change it.
        /// </summary>
        private static Pen __decorationPen;
        private static Pen __boundsAnnotationPen;

        public static Pen DecorationPen
        {
            get
            {
                var pen = __decorationPen;
                if(pen == null)
                {
                    pen = new Pen(DecorationColor, DecorationPenWidth);
                    // Inset alignment keeps the 2-wide stroke inside the rectangle being drawn.
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;

                    __decorationPen = pen;
                }

                return pen;
            }
        }

        /// <summary>
        /// Color for snap lines between controls
        /// </summary>
        public static Color BaseLineColor
        {
            get
            {
                return _baselineColor;
            }
        }

        /// <summary>
        /// Returns the Euclidean distance between two colours in RGB space, from 0 for equal
        /// colours to about 441.7 for black against white.
        /// </summary>
        public static double CompareColors(Color color1, Color color2)
        {
            var redCoff = Math.Pow((Convert.ToDouble(color2.R) - Convert.ToDouble(color1.R)), 2);
            var blueCoff = Math.Pow((Convert.ToDouble(color2.B) - Convert.ToDouble(color1.B)), 2);
            var greenCoff = Math.Pow((Convert.ToDouble(color2.G) - Convert.ToDouble(color1.G)), 2);

            return Math.Sqrt(redCoff + blueCoff + greenCoff);
        }

        public static Color GetBoundsSnapLineColor(Color backColor)
        {
            return GetContrastColor(backColor, _boundslineColor);
        }

        public static Color GetDimensionHelperColor(Color backColor)
        {
            return GetContrastColor(backColor, DimensionHelperColor);
        }

        /// <summary>
        /// An empty background keeps the primary colour. Otherwise the primary is kept only when it
        /// is at least 127 away from the background, and red is used instead. For example,
        /// CornflowerBlue (100,149,237) on white is about 188.6 away, so it stays.
        /// </summary>
        private static Color GetContrastColor(Color backColor, Color primaryColor)
        {
            if (backColor == Color.Empty) return primaryColor;

            if (Math.Abs(CompareColors(backColor, primaryColor)) >= 127d) return primaryColor;

            return Color.Red;
        }

        /// <summary>
        /// Color for snap lines to control bounds
        /// </summary>
        public static Color BoundsSnapLineColor
        {
            get
            {
                return _boundslineColor;
            }
        }

        public static Color DecorationColor
        {
            get
            {
                return DefaultDecorationColor;
            }
        }

        public static SizeF MinimalControlSize
        {
            get
            {
                return _minimalControlSize;
            }
        }
    }
}
