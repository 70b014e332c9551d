/*
 * Gives indexed access to a sequence by pulling items from the source only when first asked for,
 * keeping them in a list and reading them from there afterwards.
 */
namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
    using System.Collections.Generic;
    using System.Collections;

    class Cache<T0>:IEnumerable<T0>
    {
        private readonly List<T0> _cache;
        private readonly IEnumerator<T0> _enumerator;

        public Cache(IEnumerable<T0> enumerable)
        {
            _cache = new List<T0>();
            _enumerator = enumerable.GetEnumerator();
        }

        public T0 this[uint index]
        {
            get
            {
                // Reading past the cached end advances the one source enumerator up to and
                // including that index. For example, reading [3] on an empty cache pulls four
                // items.
                if (index >= _cache.Count)
                {
                    for (int i = _cache.Count; i <= index; i++)
                    {
                        _enumerator.MoveNext();
                        _cache.Add(_enumerator.Current);
                    }
                }
                return _cache[(int)index];
            }
        }

        /// <summary>
        /// Yields this[0], this[1] and onward with no end condition, so callers must stop
        /// enumerating themselves.
        /// </summary>
        private IEnumerable<T0> GetInternalEnumerator()
        {
            for (uint i = 0; ; i++)
            {
                yield return this[i];
            }
        }

        public IEnumerator<T0> GetEnumerator()
        {
            return GetInternalEnumerator().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
