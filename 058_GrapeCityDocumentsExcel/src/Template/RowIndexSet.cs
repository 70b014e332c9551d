/*
 * Holds a set of integer row indices that is enumerated in ascending order and can be copied
 * cheaply. The copy constructor shares the underlying HashSet and marks both sides shared. Each
 * mutator calls EnsureOwnCopy first, so a shared set is cloned before its first change, and any
 * change drops the cached sorted list.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    internal class RowIndexSet : IEnumerable<int>
    {
        private bool isShared;
        private HashSet<int> hash;
        private List<int> indexList;

        public int Count
        {
            get
            {
                return hash.Count;
            }
        }

        /// <summary>
        /// Built lazily from the hash and cached until the next mutation; the same list instance is
        /// returned on each call.
        /// </summary>
        public List<int> SortedRows
        {
            get
            {
                if (indexList == null)
                {
                    indexList = new List<int>();
                    indexList.AddRange(hash);
                    indexList.Sort();
                }
                return indexList;
            }
        }

        /// <summary>
        /// Clears the sorted cache even when no copy is needed, because every caller is about to
        /// change the contents.
        /// </summary>
        private void EnsureOwnCopy()
        {
            if (isShared)
            {
                hash = new HashSet<int>(hash);
                isShared = false;
            }
            indexList = null;
        }

        public void Add(int value)
        {
            EnsureOwnCopy();
            hash.Add(value);
        }

        public void Remove(int value)
        {
            // Removing an absent value neither copies a shared set nor invalidates the cache.
            if (hash.Contains(value))
            {
                EnsureOwnCopy();
                hash.Remove(value);
            }
        }

        public void UnionWith(RowIndexSet other)
        {
            if (other != null && other.Count > 0)
            {
                EnsureOwnCopy();
                foreach (var item in other)
                {
                    hash.Add(item);
                }
            }
        }

        public bool Contains(int value)
        {
            return hash.Contains(value);
        }

        public RowIndexSet()
        {
            this.hash = new HashSet<int>();
        }

        /// <summary>
        /// After one side clones on write, the other side still counts as shared and will also
        /// clone on its own next write.
        /// </summary>
        public RowIndexSet(RowIndexSet source)
        {
            hash = source.hash;
            this.isShared = true;
            source.isShared = true;
        }

        /// <summary>
        /// Adopts the given HashSet as is, without copying it or marking it shared.
        /// </summary>
        public RowIndexSet(HashSet<int> set)
        {
            hash = set;
        }

        public RowIndexSet(IEnumerable<int> values)
        {
            hash = new HashSet<int>(values);
        }

        /// <summary>
        /// Iterates the smaller set and probes the larger one. For example, {1,2,3} against
        /// {2,3,4,5} walks the three items and keeps {2,3}. The result is always a fresh HashSet,
        /// so the set is no longer shared.
        /// </summary>
        public void IntersectWith(RowIndexSet other)
        {
            HashSet<int> hash = new HashSet<int>();
            HashSet<int> mine = this.hash;
            HashSet<int> theirs = other.hash;
            if (mine.Count < theirs.Count)
            {
                foreach (var item in mine)
                {
                    if (theirs.Contains(item))
                    {
                        hash.Add(item);
                    }
                }
            }
            else
            {
                foreach (var item in theirs)
                {
                    if (mine.Contains(item))
                    {
                       hash.Add(item);
                    }
                }
            }
            this.hash = hash;
            this.isShared = false;
            indexList = null;
        }

        /// <summary>
        /// Uses the same smaller-side walk as IntersectWith, but leaves both inputs untouched and
        /// returns a new set; when the counts are equal, the second set is walked.
        /// </summary>
        public static RowIndexSet Intersect(RowIndexSet first, RowIndexSet second)
        {
            HashSet<int> hash = new HashSet<int>();
            if (first.Count < second.Count)
            {
                foreach (var item in first.hash)
                {
                    if (second.hash.Contains(item))
                    {
                        hash.Add(item);
                    }
                }
            }
            else
            {
                foreach (var item in second.hash)
                {
                    if (first.hash.Contains(item))
                    {
                        hash.Add(item);
                    }
                }
            }
            return new RowIndexSet(hash);
        }

        public IEnumerator<int> GetEnumerator()
        {
            foreach (var item in SortedRows)
            {
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var item in SortedRows)
            {
                yield return item;
            }
        }
    }
}
