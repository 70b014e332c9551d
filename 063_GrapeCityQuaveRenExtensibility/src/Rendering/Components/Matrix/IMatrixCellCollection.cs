using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
    /// <summary>
    /// Represents a collection of matrix cells.
    /// </summary>
    public interface IMatrixCellCollection : IEnumerable<IMatrixCell>, IEnumerable
    {
        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        int RowCount { get; }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// Gets the number of cells.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the cell at the given row and column.
        /// </summary>
        IMatrixCell this[int row, int column] { get; }
    }
}
