/*
 * Wraps any enumerable as a forward-only source whose columns are the public properties of the
 * first item's runtime type. Values are read by reflection through those PropertyInfo objects, so
 * later items must have them too. An empty sequence or a null first item gives a source with no
 * columns.
 */
using System.Collections;
using System.Reflection;

namespace GrapeCity.SharpCells.Templates
{
    internal class EnumerableDataSource : DataSource
    {
        // Fields
        private IEnumerable data;
        private PropertyInfo[] properties;

        // Methods
        public EnumerableDataSource(string name, IEnumerable data) : base(name)
        {
            // Save the data source
            this.data = data;

            // Find the first item
            bool bFirst = true;
            // At most one item is read: bFirst turns false after the first pass and short-circuits
            // MoveNext, and GetEnumerator later starts a fresh enumeration.
            object first = null;
            for (IEnumerator i=data.GetEnumerator(); bFirst && i.MoveNext(); bFirst = false)
                first = i.Current;

            // Get all of the properties of this object
            this.properties = first == null ? new PropertyInfo[0] : first.GetType().GetProperties();

            // Setup column names collection
            for (int i = 0; i < properties.Length; ++i)
                this.ColumnNames.Add(properties[i].Name);
            
            // Runs after the names are added, because ColumnTypes takes its length from the name
            // count; slot i matches property i.
            for (int i = 0; i < properties.Length; ++i)
                this.ColumnTypes[i] = properties[i].PropertyType;
        }

        public override object GetValue(object row, int columnIndex)
        {
            // A row whose type does not have this property's declaring type makes reflection
            // throw.
            return this.properties[columnIndex].GetValue(row, null);
        }

        public override IEnumerator GetEnumerator()
        {
            return data.GetEnumerator();
        }
    }
}
