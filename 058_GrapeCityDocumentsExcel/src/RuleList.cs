/*
 * Wraps a List of rules and keeps each rule's owner field pointing at this list while the list
 * holds it. ConditionalFormatRule2.Priority depends on that field to compute its 1-based position
 * and to reorder itself by removing and reinserting. Add, Insert and indexer writes set owner;
 * Remove, RemoveAt and Clear reset it to null. Lookups, copying and enumeration pass straight to
 * the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// 给<see cref="ConditionalFormatRule2"/>用的IList，会自动给<see cref="ConditionalFormatRule2.owner"/>赋值
    /// </summary>
    class RuleList : IList<ConditionalFormatRule2>
    {
        private readonly List<ConditionalFormatRule2> items = new List<ConditionalFormatRule2>();

        public int IndexOf(ConditionalFormatRule2 item)
        {
            return this.items.IndexOf(item);
        }

        public void Insert(int index, ConditionalFormatRule2 item)
        {
            // owner is set before insertion; Priority's setter relies on this when it reinserts a
            // rule.
            item.owner = this;
            this.items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.items[index].owner = null;
            this.items.RemoveAt(index);
        }

        public ConditionalFormatRule2 this[int index]
        {
            get => this.items[index];
            set
            {
                value.owner = this;
                this.items[index] = value;
            }
        }

        public void Add(ConditionalFormatRule2 item)
        {
            item.owner = this;
            this.items.Add(item);
        }

        public void Clear()
        {
            // Owners are reset before the list is emptied, because after that the items can no
            // longer be reached.
            foreach (var item in this.items)
            {
                item.owner = null;
            }
            this.items.Clear();
        }

        public bool Contains(ConditionalFormatRule2 item)
        {
            return this.items.Contains(item);
        }

        public void CopyTo(ConditionalFormatRule2[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        public int Count => this.items.Count;

        public bool IsReadOnly => false;

        public bool Remove(ConditionalFormatRule2 item)
        {
            item.owner = null;
            return this.items.Remove(item);
        }

        public IEnumerator<ConditionalFormatRule2> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }
}
