/*
 * Keeps an ordered, typed list of LegendEntry2 objects on top of CollectionBase, wrapping its
 * untyped List with typed add, insert, remove, search and copy calls. MoveToEnd and MoveToStart
 * reorder an entry that is already present by removing it and adding it back at the end or at
 * index 0. ApplyToFirstMatch walks the items in order and stops at the first EntryFilter whose dff
 * accepts the criteria.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class LegendEntryCollection : CollectionBase
    {

        public LegendEntry2 this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws from the underlying list.
                return (LegendEntry2)(List[index]);
            }
        }

        public int Add(LegendEntry2 value)
        {
            return List.Add(value);
        }
        public void AddRange(LegendEntry2[] entries)
        {
            // A null or empty array adds nothing and does not throw.
            if (entries != null && entries.Length != 0)
            {
                foreach (LegendEntry2 entry in entries)
                {
                    Add(entry);
                }
            }
        }
        public bool HasItem(LegendEntry2 entry)
        {
            return List.Contains(entry);
        }
        public void CopyItemsTo(LegendEntry2[] target, int index)
        {
            List.CopyTo(target, index);
        }
        public int IndexOfItem(LegendEntry2 entry)
        {
            return List.IndexOf(entry);
        }
        public void InsertItem(int index, LegendEntry2 entry)
        {
            List.Insert(index, entry);
        }
        public void RemoveItem(LegendEntry2 entry)
        {
            List.Remove(entry);
        }
        public void MoveToEnd(LegendEntry2 entry)
        {
            // The presence check comes first so that an absent entry is rejected instead of being
            // appended. For example, [a,b,c] with MoveToEnd(a) becomes [b,c,a]. If an entry
            // appears twice, only its first occurrence is removed.
            if (!HasItem(entry))
            {
                throw new ArgumentException(ResourceStrings.dwz(13095));
            }
            RemoveItem(entry);
            Add(entry);
        }
        public void MoveToStart(LegendEntry2 entry)
        {
            if (!HasItem(entry))
            {
                throw new ArgumentException(ResourceStrings.dwz(13197));
            }
            RemoveItem(entry);
            InsertItem(0, entry);
        }
        public void ApplyToFirstMatch(FilterCriteria criteria)
        {
            // Items that are not EntryFilter are skipped, and filters after the first one that
            // returns true are never consulted.
            foreach (object item in this)
            {
                EntryFilter filter = item as EntryFilter;
                if (filter != null && filter.dff(criteria))
                {
                    return;
                }
            }
        }
        public LegendEntry2[] ToArray()
        {
            int count = Count;
            // The items are copied in index order into a new array.
            LegendEntry2[] result = new LegendEntry2[count];
            for (int index = 0; index < count; index++)
            {
                result[index] = this[index];
            }
            return result;
        }
    }
}
