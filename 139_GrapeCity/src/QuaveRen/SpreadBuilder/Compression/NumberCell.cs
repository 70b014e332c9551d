/*
 * A cell holding a double, whose text value is always formatted with the invariant culture.
 */
using System.Globalization;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class NumberCell : CellBase
	{
		private double number;

		public NumberCell(de parent, int iColumn, int iXFIndex)
			: base(parent, iColumn, iXFIndex)
		{
		}

		/// <summary>
		/// The invariant culture keeps the decimal point fixed: 1234.5 yields "1234.5" even where
		/// the current culture writes 1234,5.
		/// </summary>
		public override string Value => number.ToString(CultureInfo.InvariantCulture);

		public override CellTypes CellType => CellTypes.Number;

		public override CellValueTypes CellValueType => CellValueTypes.Number;

		public double ValueNumber
		{
			get
			{
				return number;
			}
			set
			{
				number = value;
			}
		}
	}
}
