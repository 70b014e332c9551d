using System.Collections;

namespace GrapeCity.SharpCells.Templates
{
    internal abstract class RandomAccessDataSource : DataSource
    {
        // Methods
        public RandomAccessDataSource(string name) : base(name)
        {
        }

        // Methods2
        public IDictionary GetColumnValues(DataSourceCollection dsc)
        {
            // Collects the current row's values by column name, merged over those of the parent
            // chain.
            IDictionary dict;
            if (this.ParentIndex != -1)
            {
                // Recurses up the ParentIndex chain. A column name already present from a parent
                // is overridden by this source's value below.
                dict = new Hashtable(((RandomAccessDataSource)dsc[this.ParentIndex]).GetColumnValues(dsc));
            }
            else
            {
                dict = new Hashtable();
            }

            for (int i = 0; i < this.columnNames.Count; i++)
                dict[this.ColumnNames[i]] = this.GetValue(this[this.CurrentRow], i);

            return dict;
        }

        // Properties
        public override bool IsRandomAccess
        {
            get { return true; }
        }
        public abstract object this[int rowIndex] { get; }
        public abstract int RowCount { get; }
    }
}
