using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Grid interface for layout
    /// </summary>
    public interface IGrid
    {
        /// <summary>
        /// Number of rows in the grid
        /// </summary>
        int Rows { get; }
        /// <summary>
        /// Number of columns in the grid
        /// </summary>
        int Columns { get; }
        /// <summary>
        /// Get grid cell at row and column
        /// </summary>
        /// <param name="row">Row of the cell</param>
        /// <param name="column">Colomn of the cell</param>
        /// <returns>Grid cell</returns>
        /// <exception cref="ArgumentOutOfRangeException">When specified row or column is out of range</exception>
        IGridCell GetCellAt(int row, int column);
    }
}
