/*
 * Describes a vertical page break at a column over a span of rows. Values are stored without
 * checks.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal class VPageBreak
	{
		private int column;
		private int firstRow;
		private int lastRow;

        public VPageBreak()
        {
        }

		public VPageBreak(int column, int firstRow, int lastRow)
		{
			this.column = column;
			this.firstRow = firstRow;
			this.lastRow = lastRow;
		}

        /// <summary>
        /// Spans from row 0 to WorksheetLimits.MaxRowNumber. The parameterless constructor leaves
        /// all three values at 0.
        /// </summary>
        public VPageBreak(int column) : this(column, 0, WorksheetLimits.MaxRowNumber)
        {
        }

        public int Column
		{
			get
			{
				return column;
			}
			set
			{
				column = value;
			}
		}

		public int FirstRow
		{
			get
			{
				return firstRow;
			}
			set
			{
				firstRow = value;
			}
		}

		public int LastRow
		{
			get
			{
				return lastRow;
			}
			set
			{
				lastRow = value;
			}
		}
	}
}
