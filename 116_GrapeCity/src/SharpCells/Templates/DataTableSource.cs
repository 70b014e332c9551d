/*
 * Exposes a DataTable as a random-access source whose rows are its DataRow objects and whose name
 * is the table's name. The constructor takes the column names and data types from the table's
 * schema, and values are read from each row by column position.
 */
using System.Collections;
using System.Data;

namespace GrapeCity.SharpCells.Templates
{
    internal class DataTableSource : RandomAccessDataSource
    {
        // Fields
        private DataTable table;

        // Methods
        public DataTableSource(object source) : base(((DataTable)source).TableName)
        {
            // The base constructor call has already cast source to read TableName, so anything but
            // a DataTable fails there first.
            this.table = (DataTable)source;

            // Setup column names collection
            foreach (DataColumn column in this.table.Columns)
                this.ColumnNames.Add(column.ColumnName);

            // Setup column types collection
            foreach (DataColumn column in this.table.Columns)
                this.ColumnTypes[this.GetColumnIndex(column.ColumnName)] = column.DataType;
        }

        public override object GetValue(object row, int columnIndex)
        {
            // Column positions follow the table's column order, which is also the order of
            // ColumnNames, so a position from GetColumnIndex can be used directly.
            return ((DataRow)row)[columnIndex];
        }

        public override IEnumerator GetEnumerator()
        {
            // Enumerates the table's Rows collection as it stands when enumeration starts.
            return this.table.Rows.GetEnumerator();
        }

        // Properties
        public override object this[int rowIndex]
        {
            // The row index is passed to Rows unchanged, so it is zero-based and bounded by
            // RowCount.
            get { return this.table.Rows[rowIndex]; }
        }

        public override int RowCount
        {
            get { return this.table.Rows.Count; }
        }
    }
}
