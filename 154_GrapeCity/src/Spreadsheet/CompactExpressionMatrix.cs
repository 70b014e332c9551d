/*
 * Stores a fixed grid of rowCount by columnCount expressions in one flat array, row by row.
 */
using GrapeCity.CalcEngine;
namespace GrapeCity.Spreadsheet
{
    internal class CompactExpressionMatrix
    {
        internal Expression[] _inner;
        internal int _rowCount;
        internal int _columnCount;
        /// <summary>
        /// Row-major index: with 3 columns, [1,2] maps to 1*3+2 = 5. A columnIndex at or above
        /// _columnCount lands in a later row instead of failing.
        /// </summary>
        internal Expression this[int rowIndex, int columnIndex]
        {
            get
            {
                return this._inner[rowIndex * this._columnCount + columnIndex];
            }
            set
            {
                this._inner[rowIndex * this._columnCount + columnIndex] = value;
            }
        }
        public CompactExpressionMatrix(int rowCount, int columnCount)
        {
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._inner = new Expression[rowCount * columnCount];
        }
    }
}
