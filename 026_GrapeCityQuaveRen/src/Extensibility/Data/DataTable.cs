/*
 * Wraps columns and rows into item collections and treats a null for either as empty. Rows are
 * first buffered into a list, while columns are passed to ToItemCollection as given.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    public sealed class DataTable
    {
        public DataTable(IEnumerable<DataColumn> columns, IEnumerable<DataRow> rows)
        {
            Columns = (columns ?? Enumerable.Empty<DataColumn>()).ToItemCollection();
            Rows = (rows ?? Enumerable.Empty<DataRow>()).ToList().ToItemCollection();
        }

        public IItemCollection<DataColumn> Columns { get; private set; }
        public IItemCollection<DataRow> Rows { get; private set; }
    }
}
