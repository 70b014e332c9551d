/*
 * Caches the items of a source sequence as they are first asked for by index, so an endless or
 * costly sequence can be read at random positions while each element is produced only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Imports.Excel
{
    class LazyArray<T> : IEnumerable<T>
    {
        private readonly List<T> _innerList;
        private readonly IEnumerator<T> _enumerator;

        public LazyArray(IEnumerable<T> enumerable)
        {
            _innerList = new List<T>();
            _enumerator = enumerable.GetEnumerator();
        }

        public T this[uint index]
        {
            get
            {
                // Reading index 3 on an empty cache advances the source four times; the result of
                // MoveNext isn't checked, so the source must hold at least index+1 items.
                if (index >= _innerList.Count)
                    for (int i = _innerList.Count; i <= index; i++)
                    {
                        _enumerator.MoveNext();
                        _innerList.Add(_enumerator.Current);
                    }

                return _innerList[(int)index];
            }
        }

        /// <summary>
        /// Never ends, so any enumeration of a LazyArray has to be stopped by the caller.
        /// </summary>
        private IEnumerable<T> EnumerateAll()
        {
            uint i = 0;
            while (true)
                yield return this[i++];
        }

        public IEnumerator<T> GetEnumerator()
        {
            return EnumerateAll().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
