using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents information about table rows and columns.
    /// </summary>
    [System.Obsolete("Use IGrid instead", true)]
    public interface ITableArea
    {
        /// <summary>
        /// Gets collection of table rows.
        /// </summary>
        IEnumerable TableRows { get; }

        /// <summary>
        /// Get count of rows in Table.
        /// </summary>
        int RowsCount { get; }
    }
}
