/*
 * Horizontal page break at a row, limited to a column span. The one-argument constructor spans
 * column 0 through WorksheetLimits.MaxColumnNumber, while the parameterless one leaves all three
 * values at 0.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal class HPageBreak
	{
		private int row;
		private int firstColumn;
		private int lastColumn;

		public HPageBreak()
		{
		}

		public HPageBreak(int row, int firstColumn, int lastColumn)
		{
			this.row = row;
			this.firstColumn = firstColumn;
			this.lastColumn = lastColumn;
		}

		public HPageBreak(int row) : this(row, 0, WorksheetLimits.MaxColumnNumber)
		{
		}

		public int Row
		{
			get { return row; }
			set { row = value; }
		}

		public int FirstColumn
		{
			get { return firstColumn; }
			set { firstColumn = value; }
		}

		public int LastColumn
		{
			get { return lastColumn; }
			set { lastColumn = value; }
		}
	}
}
