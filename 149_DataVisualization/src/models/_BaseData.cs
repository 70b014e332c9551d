/*
 * Holds the list of data items given at construction and returns that same list through both items
 * and _items(), with a freely settable field string.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _BaseData
    {
        public string field
        {
            get;
            set;
        }

        private List<object> ___items;

        public List<object> items
        {
            get
            {
                return this._items();
            }
        }

        public _BaseData(List<object> items)
        {
            this.___items = items;
        }

        public List<object> _items()
        {
            return ___items;
        }
    }
}
