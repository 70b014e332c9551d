/*
 * Represents one row of values addressed by position or by field name, where a name-to-position
 * map can be shared by many records. The internal constructor reuses another record's map and
 * value list under a new index, so the two records see the same values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.Enterprise.Data.DataEngine
{
    public sealed class Record : IEnumerable<KeyValuePair<string, Variant>>
    {
        /// <summary>
        /// Index is stored as given and is not checked against the data.
        /// </summary>
        public readonly int Index;
        private readonly IDictionary<string, int> _fieldNames;
        private readonly IList<Variant> _data;

        /// <summary>
        /// Empty has index 0, no field names and no values.
        /// </summary>
        public static readonly Record Empty =
            new Record(0, ReadOnlyDictionary.Empty<string, int>(), new Variant[] { });

        public Record(int index, IDictionary<string, int> fieldNames, IList<Variant> data)
        {
            if (fieldNames == null)
                throw new System.ArgumentNullException("fieldNames");
            if (data == null)
                throw new System.ArgumentNullException("data");
            Index = index;
            _fieldNames = fieldNames;
            _data = data;
        }

        internal Record(int index, Record source)
        {
            Index = index;
            _fieldNames = source._fieldNames;
            _data = source._data;
        }

        public int Count
        {
            get { return _data.Count; }
        }

        public Variant this[int index]
        {
            get { return _data[index]; }
        }

        public Variant this[string name]
        {
            get
            {
                int index;
                // An unknown name yields Variant.Null instead of throwing; TryGetValue tells a
                // missing field apart from a null value.
                if (!_fieldNames.TryGetValue(name, out index))
                    return Variant.Null;
                return _data[index];
            }
        }

        internal bool TryGetValue(string name, out Variant value)
        {
            int index;
            if (_fieldNames.TryGetValue(name, out index))
            {
                value = _data[index];
                return true;
            }
            value = Variant.Null;
            return false;
        }

        internal IDictionary<string, int> FieldNameIndex
        {
            get { return _fieldNames; }
        }

        IEnumerator<KeyValuePair<string, Variant>> IEnumerable<KeyValuePair<string, Variant>>.GetEnumerator()
        {
            for (var i = 0; i < _data.Count; i++)
            {
                // Finds the name for each position by scanning the whole map, so enumeration costs
                // positions times names. A position with no mapped name gets a null key, and the
                // value list, not the map, decides how many pairs are yielded.
                var field = _fieldNames.FirstOrDefault(t => t.Value == i);
                yield return new KeyValuePair<string, Variant>(field.Key, _data[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string, Variant>>)this).GetEnumerator();
        }
    }
}
