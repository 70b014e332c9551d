/*
 * A row of Variant values read by position or by field name, where the name map gives each name's
 * position in the data list. The internal constructor shares the source's map and data list and
 * only changes Index, so records built that way see the same values. Unknown names give
 * Variant.Null from the indexer, while TryGetValue also reports false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine
{
  using Variant = GrapeCity.Enterprise.Data.Expressions.Evaluation.Variant;


  public sealed class Record : IEnumerable<KeyValuePair<string, Variant>>
  {
    /// <summary>
    /// Shared record with index 0, no field names and no values.
    /// </summary>
    public static readonly Record Empty = new Record(0, Collections.ReadOnlyDictionary.Empty<string, int>(), new Variant[0]);

    public readonly int Index;
    readonly IDictionary<string, int> _fieldNames;
    readonly IList<Variant> _data;

    public Record(int index, IDictionary<string, int> fieldNames, IList<Variant> data)
    {
      if (fieldNames == null) throw new ArgumentNullException("fieldNames");
      if (data == null) throw new ArgumentNullException("data");
      this.Index = index;
      _fieldNames = fieldNames;
      _data = data;
    }
    internal Record(int index, Record source)
    {
      this.Index = index;
      _fieldNames = source._fieldNames;
      _data = source._data;
    }
    public int Count { get { return _data.Count; } }
    public Variant this[int index] { get { return _data[index]; } }
    public Variant this[string name] {
      get {
        int index;
        if (!_fieldNames.TryGetValue(name, out index))
          return Variant.Null;
        return _data[index];
      }
    }
    internal bool TryGetValue(string name, out Variant value) {
      int index;
      if (_fieldNames.TryGetValue(name, out index)) {
        value = _data[index];
        return true;
      }
      value = Variant.Null;
      return false;
    }
    internal IDictionary<string, int> FieldNameIndex { get { return _fieldNames; } }
    /// <summary>
    /// Pairs each position with the first name whose mapped index equals it, found by a linear
    /// search of the map, so a full enumeration takes time proportional to the square of the field
    /// count; a position no name maps to yields a null key.
    /// </summary>
    IEnumerator<KeyValuePair<string, Variant>> IEnumerable<KeyValuePair<string, Variant>>.GetEnumerator()
    {
      for (int i = 0; i < _data.Count; i++)
        yield return new KeyValuePair<string, Variant>(_fieldNames.FirstOrDefault(t=>t.Value==i).Key, _data[i]);
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
      return ((IEnumerable<KeyValuePair<string, Variant>>)this).GetEnumerator();
    }
  }
}
