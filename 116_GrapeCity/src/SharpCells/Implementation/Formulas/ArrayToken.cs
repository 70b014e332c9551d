/*
 * Array constant token that keeps a column count, a row count and an ArrayList of values; it
 * renders no text and its name is empty.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class ArrayToken : ClassifiedToken
	{
		private int columnCount;
		private int rowCount;
		private ArrayList data = new ArrayList();

		public ArrayToken() : base( FormulaTokenId.Array )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			return "";
		}

		public int ColumnCount
		{
			get
			{
				return columnCount;
			}
			set
			{
				// A column count above WorksheetLimits.MaxColumnsCount throws
				// ArgumentOutOfRangeException and leaves the old value in place.
				if ( value > WorksheetLimits.MaxColumnsCount )
				{
					throw new ArgumentOutOfRangeException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "TooMuch" ), "columns", WorksheetLimits.MaxColumnsCount ) );
				}
				columnCount = value;
			}
		}

		public int RowCount
		{
			get
			{
				return rowCount;
			}
			set
			{
				rowCount = value;
			}
		}

		/// <summary>
		/// The list itself is returned, so callers fill and read it in place.
		/// </summary>
		public ArrayList Array
		{
			get
			{
				return data;
			}
		}
	}
}
