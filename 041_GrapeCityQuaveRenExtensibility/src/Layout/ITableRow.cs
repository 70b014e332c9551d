using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents row of information about table.
    /// </summary>
    [System.Obsolete("Use IGrid.GetCellAt() instead", true)]
    public interface ITableRow
    {
        /// <summary>
        /// Gets cell collection.
        /// </summary>
        IEnumerable TableCells { get; }
    }
}
