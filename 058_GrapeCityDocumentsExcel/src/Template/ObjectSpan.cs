/*
 * Holds a run of arbitrary values for consecutive indices from Column (inclusive) to Depth
 * (exclusive). Row is the item count, and an absolute index maps to a list slot by subtracting
 * Column. SpanChain splits, extends and joins these runs as cells are written and rows move. A
 * stored item that implements ICursor gets its Table pointed at the span holding it; Contains,
 * Slice, Add, Remove and SetItem each repoint the items they place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class ObjectSpan : IValueList, IValueItem
    {
        private ValueCategory category;

        private ValueType valueType = ValueType.Object;

        private int start;

        private int end;

        public SpanChain? Metadata { get; set; }

        public ValueCategory Category
        {
            get
            {
                return category;
            }
        }

        public ValueType ValueType
        {
            get
            {
                return this.valueType;
            }
        }

        public object Data
        {
            get
            {
                return items;
            }
            set
            {
                items = (value as List<object>);
            }
        }

        public int Row
        {
            get
            {
                return this.Depth - this.Column;
            }
        }

        private List<object> items = new List<object>();

        public int Column
        {
            get
            {
                return this.start;
            }
            private set
            {
                this.start = value;
            }
        }

        public int Depth
        {
            get
            {
                return this.end;
            }
            private set
            {
                this.end = value;
            }
        }

        public ObjectSpan(SpanChain? chain, int start, int end)
        {
            this.Metadata = chain;
            this.start = start;
            this.end = end;
            this.valueType = ValueType.Object;
        }

        /// <summary>
        /// Merges other only when it is also an ObjectSpan that starts exactly where this run ends.
        /// Its items are appended and the end grows by their count; e.g. [2,5) plus [5,7) becomes
        /// [2,7).
        /// </summary>
        public bool Contains(IValueList other)
        {
            ObjectSpan? span = other as ObjectSpan;
            if (span == null || span.Column != this.Depth)
            {
                return false;
            }
            items.AddRange(span.items);
            foreach (ICursor cursor in items.OfType<ICursor>())
            {
                cursor.Table = this;
            }
            this.Depth += span.Row;
            return true;
        }

        /// <summary>
        /// Splits at an index within Column..Depth: this run keeps [Column,index) and the returned
        /// span takes [index,Depth). E.g. [2,6) holding a,b,c,d split at 4 keeps a,b and returns
        /// c,d. The tail is copied first because its loop bound uses the count from before Depth
        /// changes.
        /// </summary>
        public IValueList Slice(int index)
        {
            ObjectSpan result = new ObjectSpan(this.Metadata, index, this.Depth);
            var tailItems = new List<object>();
            for (int i = index - this.Column; i < this.Row; ++i)
            {
                tailItems.Add(items[i]);
            }
            result.items = tailItems;
            var headItems = new List<object>();
            for (int i = 0; i < index - this.Column; ++i)
            {
                headItems.Add(items[i]);
            }
            items = headItems;
            this.Depth = index;
            foreach (ICursor cursor in result.items.OfType<ICursor>())
            {
                cursor.Table = result;
            }
            return result;
        }

        /// <summary>
        /// Returns a position relative to Column, not an absolute index.
        /// </summary>
        public int IndexOf(object value)
        {
            return items.IndexOf(value);
        }

        public object GetItem(int index)
        {
            return items[index - this.Column];
        }

        /// <summary>
        /// Detaches the cursor being replaced, then attaches the new value.
        /// </summary>
        public void SetItem(int index, object value)
        {
            if (items[index - this.Column] is ICursor)
            {
                ((ICursor)items[index - this.Column]).Table = null;
            }
            items[index - this.Column] = value;
            if (value is ICursor)
            {
                ((ICursor)value).Table = this;
            }
        }

        public void Add(object value)
        {
            items.Add(value);
            if (value is ICursor)
            {
                ((ICursor)value).Table = this;
            }
            this.Depth++;
        }

        /// <summary>
        /// Prepends value and moves the start back by one, growing the run at its front; SpanChain
        /// uses this when writing the index just before Column.
        /// </summary>
        public void Remove(object value)
        {
            items.Insert(0, value);
            if (value is ICursor)
            {
                ((ICursor)value).Table = this;
            }
            this.Column--;
        }

        /// <summary>
        /// Shifts both bounds by offset and leaves the items in place.
        /// </summary>
        public void RemoveAt(int offset)
        {
            this.start += offset;
            this.end += offset;
        }

        public IEnumerable<IValueItem> Enumerate()
        {
            yield return this;
        }
    }
}
