/*
 * Holds a run of values of one element type T for indices from Column (inclusive) to Depth
 * (exclusive); Row is the count, and an absolute index maps to a slot by subtracting Column.
 * SpanChain uses it with T as double for numbers. Writes cast the incoming object to T, so a value
 * of another type throws InvalidCastException. Unlike ObjectSpan, it does not track cursors.
 */
using System;
using System.Collections.Generic;
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class TypedSpan<T> : IValueList, IValueItem
    {
        private ValueCategory category = ValueCategory.Array;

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
                items = value as List<T>;
            }
        }

        public int Row
        {
            get
            {
                return this.Depth - this.Column;
            }
        }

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

        private List<T> items = new List<T>();

        public TypedSpan(SpanChain? chain, int start, int end, ValueType type)
        {
            this.Metadata = chain;
            this.start = start;
            this.end = end;
            category = ValueCategory.Array;
            this.valueType = type;
        }

        /// <summary>
        /// Merges only a TypedSpan&lt;T&gt; that starts exactly at this run's end, appending its
        /// items; e.g. [0,3) and [3,5) become [0,5).
        /// </summary>
        public bool Contains(IValueList other)
        {
            TypedSpan<T>? span = other as TypedSpan<T>;
            if (span == null || span.Column != this.Depth)
            {
                return false;
            }
            items.AddRange(span.items);
            this.Depth += span.Row;
            return true;
        }

        /// <summary>
        /// Splits at an index within Column..Depth: this run keeps [Column,index), and the returned
        /// run takes [index,Depth) with the same ValueType. E.g. [1,5) cut at 3 keeps two items and
        /// returns two. The tail loop runs before Depth is lowered.
        /// </summary>
        public IValueList Slice(int index)
        {
            TypedSpan<T> result = new TypedSpan<T>(this.Metadata, index, this.Depth, this.valueType);
            var tailItems = new List<T>();
            for (int i = index - this.Column; i < this.Row; ++i)
            {
                tailItems.Add(items[i]);
            }
            result.items = tailItems;
            var headItems = new List<T>();
            for (int i = 0; i < index - this.Column; ++i)
            {
                headItems.Add(items[i]);
            }
            items = headItems;
            this.Depth = index;
            return result;
        }

        /// <summary>
        /// Returns a position relative to Column, not an absolute index; the cast throws for a
        /// value that is not a T.
        /// </summary>
        public int IndexOf(object value)
        {
            return items.IndexOf((T)value);
        }

        public object GetItem(int index)
        {
            return items[index - this.Column];
        }

        public void SetItem(int index, object value)
        {
            items[index - this.Column] = (T)value;
        }

        public void Add(object value)
        {
            items.Add((T)value);
            this.Depth++;
        }

        /// <summary>
        /// Prepends the value and lowers the start by one, growing the run at its front.
        /// </summary>
        public void Remove(object value)
        {
            items.Insert(0, (T)value);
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
