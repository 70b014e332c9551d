/*
 * Holds value-comparable, self-copying items and hands out either the stored instance (GetAt,
 * Items) or a fresh clone (the indexer). IndexOfOrAdd reuses an equal entry or stores a clone,
 * while Add stores the given instance without any check.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class CloneList<T> : IEnumerable<T> where T : class, ICopyable<T>, IEquatable<T>
    {
        private readonly List<T> items = new List<T>();

        public int Count
        {
            get { return items.Count; }
        }

        public List<T> Items
        {
            get { return items; }
        }

        public T this[int id]
        {
            get
            {
                // An index at or past Count yields null instead of a clone.
                if (id < items.Count)
                {
                    return items[id].Clone();
                }

                return null;
            }
        }

        public T GetAt(int a)
        {
            if (a < items.Count)
            {
                return items[a];
            }

            return null;
        }

        public int IndexOfOrAdd(T a)
        {
            // Linear search by Equals. On a miss a clone is stored, so later edits to the argument
            // leave the entry alone.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Equals(a))
                {
                    return i;
                }
            }

            items.Add(a.Clone());
            return items.Count - 1;
        }

        public void Add(T a)
        {
            items.Add(a);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public CloneList<T> Copy()
        {
            // The copy shares the same item instances; only the list is new.
            var o = new CloneList<T>();
            o.items.AddRange(items);
            return o;
        }
    }
}
