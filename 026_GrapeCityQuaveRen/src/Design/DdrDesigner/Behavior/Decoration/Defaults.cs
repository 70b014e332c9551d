/*
 * Provides shared drawing defaults for decorations. It offers a solid black pen and a dashed black
 * pen, each created on first read and cached in a static field. It also picks a snap-line color
 * that switches from blue to red when the background is too close to blue.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration
{
    internal static class Defaults
    {
        #region Constants

        public const int DecorationPenWidth = 2;
        private const int RubberPenWidth = 1;

        public static readonly Color DecorationColor = Color.Black;
        public static readonly Color BoundsSnapLineColor = Color.Blue;

        #endregion

        #region Fields

        private static Pen _decorationPen;

        private static Pen _rubberPen;

        #endregion

        #region Properties
        public static Pen DecorationPen
        {
            get
            {
                var retVal = _decorationPen;
                if (retVal == null)
                {
                    // Inset alignment keeps the 2-unit stroke inside the drawn shape instead of
                    // centring it on the edge.
                    retVal = new Pen(DecorationColor, DecorationPenWidth) { Alignment = PenAlignment.Inset};
                    _decorationPen = retVal;
                }

                return retVal;
            }
        }

        public static Pen RubberPen
        {
            get
            {
                var retVal = _rubberPen;
                if (retVal == null)
                {
                    // GDI+ scales the dash pattern by pen width, so at width 1 this draws
                    // three-unit dashes with three-unit gaps.
                    retVal = new Pen(DecorationColor, RubberPenWidth) { Alignment = PenAlignment.Inset, DashPattern = new float[] { 3, 3} };
                    _rubberPen = retVal;
                }

                return retVal;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the Euclidean distance between the two colors' red, green and blue channels,
        /// ignoring alpha.
        /// </summary>
        private static double CompareColors(Color color1, Color color2)
        {
            var redDif = Math.Pow(Convert.ToDouble(color2.R) - Convert.ToDouble(color1.R), 2);
            var blueDif = Math.Pow(Convert.ToDouble(color2.G) - Convert.ToDouble(color1.G), 2);
            var greenDif = Math.Pow(Convert.ToDouble(color2.B) - Convert.ToDouble(color1.B), 2);
            return Math.Sqrt((redDif + greenDif + blueDif));
        }

        public static Color GetBoundsSnapLineColor(Color backColor)
        {
            if(backColor == Color.Empty)
                return BoundsSnapLineColor;

            // For example, a pure blue background is at distance 0, below 127, so red is used.
            // White is about 360.6 away, so it keeps blue.
            if(CompareColors(backColor, BoundsSnapLineColor) < 127)
                return Color.Red;

            return BoundsSnapLineColor;
        }

        #endregion
    }
}
