/*
 * Presents an array of name/value pairs as a single-row source: each element is a string array
 * whose first entry is a column name and whose second is that column's value. Enumeration yields
 * one row, the whole array, and GetValue picks the pair at the column position and returns its
 * value.
 */
using System.Collections;

namespace GrapeCity.SharpCells.Templates
{
    internal class NameValueArrayDataSource : DataSource
    {
        // Fields
        private object[] nameValue;

        // Methods
        public NameValueArrayDataSource(string name, object[] data) : base(name)
        {
            this.nameValue = data;

            // foreach casts each element to string[] and throws InvalidCastException otherwise;
            // element i becomes column i.
            foreach (string[] var in data)
                this.ColumnNames.Add(var[0]);

            int i = 0;

            foreach (string[] var in data)
            {
                // A null value gives typeof(object); otherwise the value is a string, so the type
                // is string.
                this.ColumnTypes[i] = var[1] == null ? typeof(object) : var[1].GetType();
                i++;
            }
        }

        public override object GetValue(object row, int columnIndex)
        {
            // row is the whole array from ArrayEnumerator, so for column 2 with element {"Total",
            // "5"} at position 2 the result is "5".
            return ((string[])((object[])row)[columnIndex])[1];
        }

        public override IEnumerator GetEnumerator()
        {
            return new ArrayEnumerator(this.nameValue);
        }

        private class ArrayEnumerator : IEnumerator
        {
            // Fields
            private object[] nameValue;
            private int index = -1;

            // Methods
            public ArrayEnumerator(object[] data)
            {
                this.nameValue = data;
                this.Reset();
            }

            // Properties
            public void Reset()
            {
                this.index = -1;
            }
            public object Current
            {
                // Returns the array itself whatever the index, so the single row is the full set
                // of pairs.
                get { return this.nameValue; }
            }

            public bool MoveNext()
            {
                this.index++;
                // index goes from -1 to 0 on the first call and returns true, then past 0 and
                // returns false, giving exactly one row until Reset.
                return (this.index <= 0);
            }
        }
    }
}
