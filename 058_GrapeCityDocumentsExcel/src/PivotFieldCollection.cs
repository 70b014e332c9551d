/*
 * Presents a list of field records as pivot fields. Depending on useCache, it either creates a
 * fresh adapter on every access or caches one adapter per record.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class PivotFieldCollection : IPivotFields, IEnumerable<IPivotField>, IEnumerable
  {
    private readonly List<PivotFieldInfo> fields;
    private readonly bool useCache;

    public PivotFieldCollection(List<PivotFieldInfo> fields, bool useCache)
    {
      this.fields = fields;
      this.useCache = useCache;
    }

    /// <summary>
    /// Count includes unbound entries, which enumeration skips.
    /// </summary>
    public int Count => this.fields.Count;

    public IEnumerator<IPivotField> GetEnumerator()
    {
      for (int i = 0; i < this.Count; ++i)
      {
        if (!this.fields[i].IsUnbound)
          yield return this[i];
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.GetEnumerator();

    public IPivotField this[int index]
    {
      get
      {
        PivotFieldInfo info = this.fields[index];
        if (!this.useCache)
          return new PivotFieldAdapter(info, this.useCache);
        // With caching on, the adapter is stored on the record's Item, so repeated lookups share
        // one instance.
        if (info.Item.Adapter == null)
          info.Item.Adapter = new PivotFieldAdapter(info, this.useCache);
        return info.Item.Adapter as IPivotField;
      }
    }

    public IPivotField this[string name]
    {
      get
      {
        for (int index = 0; index < this.Count; ++index)
        {
          IPivotField pivotField = this[index];
          // Names are matched with string equality, which is ordinal and case-sensitive.
          if (pivotField != null && pivotField.Name.Equals(name))
            return pivotField;
        }
        // When no field has the name, "Values" falls back to the first unbound record, wrapped
        // without caching. Any other unmatched name throws.
        if (string.Equals("Values", name, StringComparison.Ordinal))
        {
          foreach (PivotFieldInfo info in this.fields)
          {
            if (info.IsUnbound)
              return new PivotFieldAdapter(info, false);
          }
        }
        throw new ArgumentOutOfRangeException();
      }
    }
  }
}
