/*
 * Stands in for a cell inside a merged area, forwarding Value and Formula to the wrapped Cell.
 */
namespace GrapeCity.SharpCells.Implementation.Cells
{
	internal class MergedCell : CellImplementation
	{
		Cell impl;

		public MergedCell(Cell impl)
		{
			this.impl = impl;
		}

		/// <summary>
		/// Reads and writes go straight to the wrapped cell, so every merged position shows the
		/// same content. FormulaR1C1 is not forwarded and uses the throwing base version.
		/// </summary>
		public override object Value
		{
			get
			{
				return impl.Value;
			}
			set
			{
				impl.Value = value;
			}
		}

		public override string Formula
		{
			get
			{
				return impl.Formula;
			}
			set
			{
				impl.Formula = value;
			}
		}

		public override CellType CellType
		{
			get
			{
				return CellType.Merged;
			}
		}
	}
}
