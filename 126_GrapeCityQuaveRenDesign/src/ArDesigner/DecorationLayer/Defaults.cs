using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
	internal static class Defaults
	{
		#region Private Fields
        private static Pen __decorationPen = null;
        private static Pen __boundsAnnotationPen = null;

        private static readonly Color DefaultDecorationColor = Color.DimGray;

        private static readonly Color _baselineColor = Color.Magenta;

        private static readonly Color _boundslineColor = Color.Blue;
        #endregion

		#region Public Static Fields

		public const int DecorationPenWidth = 2;
		private static readonly SizeF _minimalControlSize = new SizeF(.1f, .1f);
		public static readonly Color SizeBorderColor = Color.DarkSeaGreen;
		private static readonly Color DimensionHelperColor = Color.CornflowerBlue;

		#endregion
		
		#region Public Static Properties

        /// <summary>
        /// Getter for decoration pen
        /// </summary>
		public static Pen DecorationPen
		{
			get
			{
                // The pen is created on first use and then shared by every caller, so callers must
                // not dispose or change it.
                return __decorationPen ?? (__decorationPen = new Pen(DecorationColor, DecorationPenWidth) { Alignment = PenAlignment.Inset});
			}
		}

		public static Color BaseLineColor
		{
			get { return _baselineColor; }
		}

		/// <summary>
		/// Calculates Euclidean distance between colors in 3D-space of RGB coordinates. 
		/// Do NOT assume that 'distance between colors' has anything to do with byte-math, equality or such. 
		/// You can use bytes to calculate that colors are more similar but it has nothing to do with byte equality.
		/// Don't expect any value looking 'natural' because you may get confused.
		/// </summary>
		/// <param name="color1">First color</param>
		/// <param name="color2">Second color</param>
		/// <returns>Distance between color1 and color2</returns>
		public static double CompareColors(Color color1, Color color2)
		{
			double rDifferenceSquare = Math.Pow(Convert.ToDouble(color2.R) - Convert.ToDouble(color1.R), 2.0);
			double gDifferenceSquare = Math.Pow(Convert.ToDouble(color2.G) - Convert.ToDouble(color1.G), 2.0);
			double bDifferenceSquare = Math.Pow(Convert.ToDouble(color2.B) - Convert.ToDouble(color1.B), 2.0);
			// The terms are summed in R, B, G order, which does not change the result; the value
			// ranges from 0 for equal colors up to about 441.7 for black against white.
			return Math.Sqrt(rDifferenceSquare + bDifferenceSquare + gDifferenceSquare);
		}

		public static Color GetBoundsSnapLineColor(Color backColor)
		{
			return GetContrastColor(backColor, _boundslineColor);
		}

		public static Color GetDimensionHelperColor(Color backColor)
		{
			return GetContrastColor(backColor, DimensionHelperColor);
		}

		private static Color GetContrastColor(Color backColor, Color primaryColor)
		{
			// With no background color known, the primary color is used unchanged.
			if (backColor == Color.Empty)
			{
				return primaryColor;
			}

			// The contrast threshold of 127 is a Euclidean RGB distance; a background closer than
			// that to the primary color switches the line to red.
			if (!(Math.Abs(CompareColors(backColor, primaryColor)) < 127))
			{
				return primaryColor;
			}

			return Color.Red;
		}

		public static Color BoundsSnapLineColor
		{
			get { return _boundslineColor; }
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
			get { return _minimalControlSize; }
		}
		#endregion
	}
}
