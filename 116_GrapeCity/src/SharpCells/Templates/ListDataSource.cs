/*
 * Wraps an IList as a random-access source whose columns are the public properties of the first
 * element's runtime type, read by reflection. Rows are reached by position through the indexer or
 * in list order through enumeration. The list must hold a non-null first element when the source
 * is built.
 */
using System.Collections;
using System.Reflection;

namespace GrapeCity.SharpCells.Templates
{
    internal class ListDataSource : RandomAccessDataSource
    {
        // Fields
        private PropertyInfo[] properties;
        private IList list;

        // Methods
        public ListDataSource(string name, IList source) : base(name)
        {
            this.list = source;
            // An empty list makes list[0] throw, and a null first element makes GetType throw
            // NullReferenceException.
            this.properties = list[0].GetType().GetProperties();

            // Setup column names collection
            for (int i = 0; i < properties.Length; ++i)
                this.ColumnNames.Add(properties[i].Name);

            // Must follow the loop above, because ColumnTypes takes its length from the name count
            // on first access.
            for (int i = 0; i < properties.Length; ++i)
                this.ColumnTypes[i] = properties[i].PropertyType;
        }

        public override object GetValue(object row, int columnIndex)
        {
            return this.properties[columnIndex].GetValue(row, null);
        }

        public override IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        // Properties
        public override object this[int rowIndex]
        {
            get { return this.list[rowIndex]; }
        }
        public override int RowCount
        {
            // Read from the list on each call, so it follows later additions and removals while
            // the columns stay as first computed.
            get { return this.list.Count; }
        }
    }
}
