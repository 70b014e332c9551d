/*
 * Dictionary that also accepts a null key, which the base Dictionary rejects: the null key's value
 * lives in a separate field with a flag, and _get, _set, _has, _clear and _size consult that slot
 * beside the ordinary entries. Missing keys read as default(TValue) rather than throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public class _Map<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public TValue _get(TKey key)
        {
            if (key == null)
            {
                return nullValue;
            }
            if (ContainsKey(key))
            {
                return this[key];
            }
            return default(TValue);
        }
        public void _set(TKey key, TValue value)
        {
            if (key == null)
            {
                nullValue = value;
                hasNullValue = true;
                return;
            }
            this[key] = value;
        }
        public bool _has(TKey key)
        {
            if (key == null)
            {
                return this.hasNullValue;
            }
            return ContainsKey(key);
        }
        public void _clear()
        {
            Clear();
            hasNullValue = false;
            nullValue = default(TValue);
        }

        public int _size => Count + (hasNullValue ? 1 : 0);
        private TValue nullValue;
        private bool hasNullValue = false;

        /// <summary>
        /// The null key is left out, so _keys.Count is one less than _size when a null key has been
        /// set.
        /// </summary>
        public List<TKey> _keys => Keys.ToList();
    }
}
