/*
 * Keeps a template's data sources both in order and under lower-cased names, so lookups by name
 * ignore case. Add wraps a raw object through DataSourceFactory, appends it, records its position
 * in its Index field and registers it under its name, with a null or empty name replaced by
 * DataSource.Default. The name map and the list must stay in step: Remove and the name indexer go
 * from name to object to list slot, and the integer indexer searches the map for the old object to
 * rebind its name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.SharpCells.Templates
{
    internal class DataSourceCollection : CollectionBase
    {
        // Fields
        private IDictionary parameters;
        private IDictionary itemNames = new Hashtable();
        private IList items = new ArrayList();

        // Methods
        public DataSourceCollection()
        {
            // Makes items the base collection's own list, so Count and enumeration inherited from
            // CollectionBase see the same entries; the list from the field initializer is dropped.
            this.items = this.InnerList;
        }

        public void Remove(string name)
        {
            // Keys are stored lowered with the invariant culture, so the name is lowered the same
            // way; an unknown name gives null and both removals then find nothing.
            name = name.ToLower(CultureInfo.InvariantCulture);
            object ds = this.itemNames[name];
            this.itemNames.Remove(name);
            this.items.Remove(ds);
        }

        public void Add(string name, object dataSource)
        {
            if (name == null || name.Length == 0)
                name = DataSource.Default;

            var ds = DataSourceFactory.Create(name, dataSource);
            this.items.Add(ds);
            // Index is set only here, from the position the source takes just after being
            // appended.
            ds.Index = this.items.IndexOf(ds);
            // A second source whose name differs only in case makes Hashtable.Add throw
            // ArgumentException.
            this.itemNames.Add(name.ToLower(CultureInfo.InvariantCulture), ds);
        }

        public void Add(object dataSource)
        {
            this.Add(null, dataSource);
        }

        public int GetDataSourceIndex(string name)
        {
            // An unknown name makes the map yield null, and IndexOf then returns -1 as long as no
            // slot holds null.
            return this.items.IndexOf(this.itemNames[name.ToLower(CultureInfo.InvariantCulture)]);
        }

        public bool ContainsName(string name)
        {
            return this.itemNames.Contains(name.ToLower());
        }

        // Properties
        public object this[string name]
        {
            // Yields null for an unknown name, and also when the stored value is not a DataSource.
            get { return this.itemNames[name.ToLower(CultureInfo.InvariantCulture)] as DataSource; }
            set
            {
                // The current holder is found first so its list slot can be replaced too; for an
                // unknown name objA is null, IndexOf returns -1 and the list assignment throws
                // after the map has already gained the key.
                object objA = this[name];
                this.itemNames[name.ToLower(CultureInfo.InvariantCulture)] = value;
                this.items[this.items.IndexOf(objA)] = value;
            }
        }
        public IDictionary Parameters
        {
            get
            {
                if (this.parameters == null)
                    this.parameters = new Hashtable();
                return this.parameters;
            }
        }

        internal DataSource this[int index]
        {
            get { return this.items[index] as DataSource; }
            set
            {
                object obj2 = this.items[index];
                // Scans all entries for a key whose value is the old object by reference; if
                // several match the last one wins, and if none does the new value is stored under
                // the empty string.
                var key = string.Empty;

                foreach (DictionaryEntry entry in this.itemNames)
                    if (entry.Value == obj2)
                        key = (string)entry.Key;

                this.items[index] = value;
                this.itemNames[key] = value;
            }
        }
    }
}
