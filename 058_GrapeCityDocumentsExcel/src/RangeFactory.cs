/*
 * Creates CellRange3 objects for one worksheet from an address, a single cell or a block of cells.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class RangeFactory : IRangeFactory
    {
        private readonly Worksheet3 worksheet;

        public RangeFactory(Worksheet3 worksheet)
        {
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Dollar signs are removed, so absolute and relative forms of a reference give the same
        /// address text.
        /// </summary>
        IRange2 IRangeFactory.this[string reference] => new CellRange3(this.worksheet, reference.Replace("$", ""));

		IRange2 IRangeFactory.this[int row, int column]
		{
			get
			{
				int rowCount = 1, colCount = 1;
				// A negative row or column gives a count of -1, which CellRange3 widens to the
				// whole dimension; e.g. row -1, column 3 becomes all of column 3.
				if (row < 0) rowCount = -1;
				if (column < 0) colCount = -1;
				
				return new CellRange3(worksheet, row, column, rowCount, colCount);
            }
        }

		IRange2 IRangeFactory.this[int row, int column, int rowCount, int columnCount]
		{
			get
			{
				return new CellRange3(worksheet, row, column, rowCount, columnCount);
			}
		}
	}
}
