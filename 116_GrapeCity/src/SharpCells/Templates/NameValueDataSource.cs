/*
 * Presents a dictionary as a single-row source whose columns are its keys, turned into text, and
 * whose values are the entries under those keys. The enumerator yields the dictionary itself once,
 * and GetValue ignores its row argument and looks the value up by the column's name.
 */
using System.Collections;

namespace GrapeCity.SharpCells.Templates
{
    internal class NameValueDataSource : DataSource
    {
        // Fields
        private IDictionary dictionary;

        // Methods
        public NameValueDataSource(string name, IDictionary source) : base(name)
        {
            this.dictionary = source;

            // Setup column names collection
            foreach (object k in source.Keys)
                this.ColumnNames.Add(k.ToString());

            // Values are looked up by each key's text, so a key that is not a string finds its
            // entry only if it equals that text; otherwise a Hashtable returns null and the type
            // falls back to object.
            for (int i = 0; i < this.ColumnTypes.Length; i++)
                this.ColumnTypes[i] = source[this.ColumnNames[i]] == null ? typeof(object) : source[this.ColumnNames[i]].GetType();
        }

        public override object GetValue(object row, int columnIndex)
        {
            // Uses the same text-key lookup as the constructor; the row argument is never read.
            string key = (string)this.ColumnNames[columnIndex];
            return this.dictionary[key];
        }

        public override IEnumerator GetEnumerator()
        {
            return new DictionaryEnumerator(this.dictionary);
        }

        private class DictionaryEnumerator : IEnumerator
        {
            // Fields
            private IDictionary dictionary;
            private int index;

            // Methods
            public DictionaryEnumerator(IDictionary dict)
            {
                this.dictionary = dict;
                this.Reset();
            }

            // Properties
            public void Reset()
            {
                this.index = -1;
            }
            public object Current
            {
                get { return this.dictionary; }
            }

            public bool MoveNext()
            {
                index++;
                // Same one-shot pattern as the array source: true only on the first call after
                // Reset.
                return (this.index <= 0);
            }
        }
    }
}
