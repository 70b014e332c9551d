/*
 * Holds two small data types. NamedItemList pairs a fixed name with a list and an object-to-int
 * dictionary, both created empty and handed out directly for callers to fill. KeyCountPair stores
 * a string and a count that can't change after construction.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    class NamedItemList
    {
        private readonly string name;
        public string Name
        {
            get { return this.name; }
        }
        public List<object> Items
        {
            get { return this.items; }
        }
        public Dictionary<object, int> Indexes
        {
            get { return this.indexes; }
        }
        private readonly List<object> items = new List<object>();
        /// <summary>
        /// Not marked readonly, but nothing here reassigns it. Keeping it in step with Items is
        /// left to whoever fills both.
        /// </summary>
        private Dictionary<object, int> indexes = new Dictionary<object, int>();

        /// <summary>
        /// Creates a new repeated value area storage class object.
        /// </summary>
        /// <param name="name">name of column</param>
        public NamedItemList(string name)
        {
            this.name = name;
        }
    }

    class KeyCountPair
    {
        private string key;
        private int count;

        public KeyCountPair(string key, int count)
        {
            this.Key = key;
            this.Count = count;
        }

        public string Key
        {
            get { return this.key; }
            private set { this.key = value; }
        }

        public int Count
        {
            get { return this.count; }
            private set { this.count = value; }
        }
    }
}
