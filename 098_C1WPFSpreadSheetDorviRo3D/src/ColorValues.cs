/*
 * Maps a numeric value to a color, using the collection's ColorValue entries as color stops. Each
 * lookup scans the whole collection, so the stops may be in any order. An exact match returns that
 * stop's color; otherwise the nearest stops below and above the value are found and their colors
 * are blended channel by channel. ValueToBrush and ValueToColor blend in proportion to the value's
 * position, while the Step variants take the midpoint of the two stops, so a whole band gets one
 * color.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	internal class ColorValues : Collection<ColorValue>, IValueToBrush
	{
        /// <summary>
        /// Inclusive at both ends; levels come back in collection order, not sorted.
        /// </summary>
        public double[] GetLevelsInRange(double min, double max)
        {
			List<double> levels = new List<double>();
			foreach (ColorValue cv in this)
            {
				if (cv.Value >= min && cv.Value <= max)
					levels.Add(cv.Value);
			}
			return levels.ToArray();
		}

		public Brush ValueToBrushStep(double value)
		{
			return new SolidColorBrush(ValueToColorStep(value));
		}
		/// <summary>
		/// For stops 0 = (255,255,0,0) and 10 = (255,0,0,255) and the value 2.5, k = 0.25, so R =
		/// 191.25 and B = 63.75, which the byte cast truncates to 191 and 63. An empty collection
		/// or a NaN value matches no stop and returns null.
		/// </summary>
		public Brush ValueToBrush(double value)
		{
			SolidColorBrush brush = null;

			ColorValue cvnext = null;
			ColorValue cvprev = null;
			foreach (ColorValue cv in this)
			{
				// brush is same
				if (cv.Value == value)
					return new SolidColorBrush(cv.Color);

				if (cv.Value < value)
				{
					// Keeps the largest stop below the value; the cvnext branch likewise keeps the
					// smallest stop above it.
					if (cvprev == null || value - cv.Value < value - cvprev.Value)
						cvprev = cv;
				}
				if (cv.Value > value)
				{
					if (cvnext == null || value - cv.Value > value - cvnext.Value)
						cvnext = cv;
				}
			}

			// in range
			if (cvprev != null && cvnext != null)
			{
				Color c1 = cvprev.Color;
				Color c2 = cvnext.Color;
				double k = (value - cvprev.Value) / (cvnext.Value - cvprev.Value);

				Color c = Color.FromArgb(
					(byte)(c1.A + k * (c2.A - c1.A)),
					(byte)(c1.R + k * (c2.R - c1.R)),
					(byte)(c1.G + k * (c2.G - c1.G)),
					(byte)(c1.B + k * (c2.B - c1.B))
					);

				brush = new SolidColorBrush(c);
			}

			// out of range
			if (brush == null)
			{
				// Outside the stops only one neighbour exists, so the value takes the color of the
				// end stop it lies beyond.
				if (cvnext != null)
					brush = new SolidColorBrush(cvnext.Color);
				else if (cvprev != null)
					brush = new SolidColorBrush(cvprev.Color);
			}

			return brush;			
		}

		/// <summary>
		/// Same search and blend as ValueToBrush, but returns Transparent instead of null when the
		/// collection is empty or the value is NaN.
		/// </summary>
		public Color ValueToColor(double value)
		{
			Color color = Colors.Transparent;

			ColorValue cvnext = null;
			ColorValue cvprev = null;
			foreach (ColorValue cv in this)
			{
				// color is same
				if (cv.Value == value)
				{
					return cv.Color;
				}

				if (cv.Value < value)
				{
					if (cvprev == null || value - cv.Value < value - cvprev.Value)
						cvprev = cv;
				}
				if (cv.Value > value)
				{
					if (cvnext == null || value - cv.Value > value - cvnext.Value)
						cvnext = cv;
				}
			}

			// in range
			if (cvprev != null && cvnext != null)
			{
				Color c1 = cvprev.Color;
				Color c2 = cvnext.Color;
				double k = (value - cvprev.Value) / (cvnext.Value - cvprev.Value);

				color = Color.FromArgb(
					(byte)(c1.A + k * (c2.A - c1.A)),
					(byte)(c1.R + k * (c2.R - c1.R)),
					(byte)(c1.G + k * (c2.G - c1.G)),
					(byte)(c1.B + k * (c2.B - c1.B))
					);
			}

			// out of range
			else
			{
				if (cvprev != null)
					color = cvprev.Color;
				else if (cvnext != null)
					color = cvnext.Color;
			}

			return color;
		}

		/// <summary>
		/// Every value between two stops gets the same half-way blend, whatever its position.
		/// Values outside all stops stay Transparent, as do a NaN value and an empty collection.
		/// </summary>
		public Color ValueToColorStep(double value)
		{
			Color color = Colors.Transparent;

			ColorValue cvnext = null;
			ColorValue cvprev = null;
			foreach (ColorValue cv in this)
			{
				// color is same
				if (cv.Value == value)
				{
					return cv.Color;
				}

				if (cv.Value < value)
				{
					if (cvprev == null || value - cv.Value < value - cvprev.Value)
						cvprev = cv;
				}
				if (cv.Value > value)
				{
					if (cvnext == null || value - cv.Value > value - cvnext.Value)
						cvnext = cv;
				}
			}

			// in range
			if (cvprev != null && cvnext != null)
			{
				Color c1 = cvprev.Color;
				Color c2 = cvnext.Color;
				double k = 0.5;

				color = Color.FromArgb(
					(byte)(c1.A + k * (c2.A - c1.A)),
					(byte)(c1.R + k * (c2.R - c1.R)),
					(byte)(c1.G + k * (c2.G - c1.G)),
					(byte)(c1.B + k * (c2.B - c1.B))
					);
			}

			// out of range
			else
			{
				// invisible
			}

			return color;
		}
	}
}
