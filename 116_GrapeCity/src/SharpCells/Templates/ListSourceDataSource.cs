/*
 * Adapts an IListSource by asking it once for its list and passing every call to a ListDataSource
 * built on that list. Column names and types are shared with the inner source by reference, so
 * both see the same collections.
 */
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.SharpCells.Templates
{
    internal class ListSourceDataSource : RandomAccessDataSource
    {
        // Fields
        private ListDataSource listSource;

        // Methods
        public ListSourceDataSource(string name, IListSource data) : base(name)
        {
            // GetList is called only here, so this wrapper stays bound to the list returned at
            // construction.
            this.listSource = new ListDataSource(name, data.GetList());
            base.columnNames = this.listSource.ColumnNames;
            // Assigned after the inner source has filled both, so the base ColumnTypes getter
            // finds the field set and allocates nothing.
            base.columnTypes = this.listSource.ColumnTypes;
        }

        public override object GetValue(object row, int columnIndex)
        {
            return this.listSource.GetValue(row, columnIndex);
        }

        public override IEnumerator GetEnumerator()
        {
            return this.listSource.GetEnumerator();
        }

        // Properties
        public override object this[int rowIndex]
        {
            get { return this.listSource[rowIndex]; }
        }
        public override int RowCount
        {
            get { return this.listSource.RowCount; }
        }
    }
}
