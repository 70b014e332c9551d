using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Represents a table in a query result set.
    /// </summary>
    public sealed class DataTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataTable" /> class.
        /// </summary>
        /// <param name="columns">The columns in the table.</param>
        /// <param name="rows">he rows in the table.</param>
        public DataTable(IEnumerable<DataColumn> columns, IEnumerable<DataRow> rows)
        {
            // A null argument yields an empty collection rather than an exception, so Columns is
            // never null.
            Columns = (columns ?? Enumerable.Empty<DataColumn>()).ToItemCollection();
            // Rows are copied into a list before wrapping, so the source sequence is enumerated
            // once here and later changes to it do not reach the table.
            Rows = (rows ?? Enumerable.Empty<DataRow>()).ToList().ToItemCollection();
        }

        /// <summary>
        /// Gets columns in the table.
        /// </summary>
        public IItemCollection<DataColumn> Columns { get; private set; }
        /// <summary>
        /// Gets rows in the table.
        /// </summary>
        public IItemCollection<DataRow> Rows { get; private set; }
    }
}
