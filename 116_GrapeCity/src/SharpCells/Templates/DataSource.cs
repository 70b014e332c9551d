/*
 * Defines what every template data source shares: a name, ordered column names with a parallel
 * array of column types, and row enumeration plus per-column value reads that subclasses supply.
 * Subclass constructors fill ColumnNames before touching ColumnTypes, because ColumnTypes sizes
 * its array from the name count on first access. The public fields hold position, parent link,
 * cursor row and sort entries, which DataSourceCollection and RandomAccessDataSource read and set.
 */
using System;
using System.Collections;

namespace GrapeCity.SharpCells.Templates
{
    internal abstract class DataSource : IEnumerable
    {
        // Fields
        public static string Default = String.Empty;
        private string name;
        protected ArrayList columnNames;
        protected Type[] columnTypes;
        public ArrayList DependentSources = new ArrayList();
        public Hashtable RelatedColumns;
        public int Index;
        /// <summary>
        /// -1 means no parent, and RandomAccessDataSource.GetColumnValues stops climbing the parent
        /// chain there.
        /// </summary>
        public int ParentIndex = -1;
        public int CurrentRow;
        public ArrayList SortInfo = new ArrayList();

        // Methods
        public DataSource(string name)
        {
            this.name = name;
        }

        public abstract object GetValue(object row, int columnIndex);
        public abstract IEnumerator GetEnumerator();

        // Properties
        public virtual bool IsRandomAccess
        {
            get { return false; }
        }

        public string Name
        {
            get { return this.name; }
        }
        public ArrayList ColumnNames
        {
            get
            {
                if (this.columnNames == null)
                    this.columnNames = new ArrayList();
                return this.columnNames;
            }
        }
        public Type[] ColumnTypes
        {
            get
            {
                // The array is sized once, from the name count at first access, and reused
                // afterwards, so names added later get no type slot.
                if (this.columnTypes == null)
                    this.columnTypes = new Type[this.columnNames.Count];
                return this.columnTypes;
            }
        }

        // Methods2
        public int GetColumnIndex(string columnName)
        {
            // Matching ignores case under the invariant culture, and the loop returns at the
            // earliest match, so with duplicate names the first one wins; -1 means no name
            // matched.
            foreach (string str in this.columnNames)
                if (str.Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                    return this.columnNames.IndexOf(str);

            return -1;
        }
    }
}
