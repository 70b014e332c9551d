/*
 * Converts a rectangular array of doubles to and from a culture-independent text form, so the
 * array can be written as a string in markup. The static ToString and ToArray helpers do the work.
 * The TypeConverter overrides send string conversions to them and pass every other case to the
 * base converter, and GridDataSeries calls the helpers directly. Rows are separated by commas, and
 * the values within a row by whitespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public class Array2DConverter : TypeConverter
    {

		/// <summary>
		/// Writes rows in dimension-0 order using invariant culture, puts a space after each value
		/// and joins rows with commas, so {{1, 2}, {3, 4}} becomes "1 2 ,3 4 ". A null array gives
		/// an empty string.
		/// </summary>
		internal static string ToString(double[,] arr)
		{
			if (arr != null)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < arr.GetLength(0); i++)
				{
					if (i > 0)
						sb.Append(',');
					for (int j = 0; j < arr.GetLength(1); j++)
					{
						sb.Append(arr[i, j].ToString(CultureInfo.InvariantCulture));
						sb.Append(' ');
					}
				}
				return sb.ToString();
			}
			return "";
		}
		/// <summary>
		/// Rebuilds the array from the ToString form. The row count is the number of
		/// comma-separated parts and the column count is the longest row, with shorter or empty
		/// rows padded with zeros, so "1 2,3" gives {{1, 2}, {3, 0}}. Returns null for null or
		/// empty text, or when no row holds a value, as with ",".
		/// </summary>
		internal static double[,] ToArray(string s)
		{
			if (!string.IsNullOrEmpty(s))
			{
				string[] rows = s.Split(',');
				int numRows = rows.Length;
				if (numRows > 0)
				{
					List<double>[] data = new List<double>[numRows];
					for (int i = 0; i < numRows; i++)
					{
						if (!string.IsNullOrEmpty(rows[i]))
						{
							// An empty separator array splits on any whitespace; a token that
							// fails to parse is stored as 0 rather than rejected.
							string[] values = rows[i].Split(new char[0],StringSplitOptions.RemoveEmptyEntries);
							data[i] = new List<double>();
							for (int j = 0; j < values.Length; j++)
							{
								double d = 0;
								if (double.TryParse(values[j], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
									data[i].Add(d);
								else
									data[i].Add(0);
							}
						}
					}

					// calculate correct length
					int numCols = 0;
					for (int i=0;i<numRows;i++)
						if (data[i] != null && data[i].Count > numCols)
							numCols = data[i].Count;

					// remap into 2d array
					if (numRows > 0 && numCols > 0)
					{
						double[,] arr = new double[numRows, numCols];
						for (int i = 0; i < numRows; i++)
							if (data[i] != null)
							{
								for (int j = 0; j < data[i].Count; j++)
									arr[i, j] = data[i][j];
							}
						return arr;
					}
				}
			}
			return null;
		}

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// Empty or non-string values go to the base converter; a non-empty string can still
        /// produce null from ToArray.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var s = value as string;
            if (!string.IsNullOrEmpty(s))
            {
				return ToArray(s);
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var vector = value as double[,];
                if (vector != null)
                {
					return ToString(vector);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
