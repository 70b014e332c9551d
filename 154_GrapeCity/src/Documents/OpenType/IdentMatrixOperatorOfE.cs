using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System.Collections;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// Name tree with PdfString keys written under /Names; adapter also presents it as a dictionary
  /// keyed by .NET strings.
  /// </summary>
  internal abstract class IdentMatrixOperator<E> : IndexOperator<PdfString, E> where E : class, IPdfObject
  {
    /// <summary>
    /// Represent the current dictionary as IDictionary.
    /// </summary>
    public IDictionary<string, E> Type { get { return adapter; } }

    private protected IdentMatrixOperator()
    {
      // The adapter only wraps this instance and holds no data, so every view sees the same
      // Entries.
      adapter = new DictionaryAdapter(this);
    }

    private protected DictionaryAdapter adapter;

    protected override bool TryReadKey(IPdfArray arr, int arrIndex, out PdfString key)
    {
      // The last argument is passed to TryGet as true; when no string is read, the key is null and
      // reading fails.
      if (arr.TryGet(arrIndex, out IPdfString ps, true))
      {
        key = ps.String;
        return true;
      }
      else
      {
        key = null;
        return false;
      }
    }

    protected override void WriteKey(PdfStreamWriterBase wr, PdfString key)
    {
      wr.Write((IPdfObject)key);
    }

    protected override PdfName GetEntryName() => PdfName.Std.Names;

    private protected class DictionaryAdapter : IDictionary<string, E>
    {
      public DictionaryAdapter(IdentMatrixOperator<E> ntd)
      {
        owner = ntd;
      }

      public readonly IdentMatrixOperator<E> owner;

      #region IDictionary<string, E> Members

      public E this[string key] 
      { 
        // Each access turns the string into a PdfString key, so lookups depend on PdfString
        // equality, not string equality.
        get => owner.Entries[PdfString.FromString(key)];
        set => owner.Entries[PdfString.FromString(key)] = value;
      }

      public ICollection<string> Keys
      {
        get 
        {
          // The keys are copied into a new list, so later changes to the tree do not show in it,
          // and changes to the list do not reach the tree.
          var keys = owner.Entries.Keys;
          List<string> res = new List<string>(keys.Count);
          foreach (var k in owner.Entries.Keys)
            res.Add(k.AsString());
          return res;
        }
      }

      public ICollection<E> Values => owner.Entries.Values;

      #endregion

      #region ICollection<KeyValuePair<string, E>> Members

      public int Count => owner.Entries.Count;

      public bool IsReadOnly => false;

      #endregion

      #region IDictionary<string, E> Members

      public void Add(string key, E value)
      {
        // Duplicate keys are handled by the Entries.Add that is called here.
        owner.Entries.Add(PdfString.FromString(key), value);
      }

      #endregion

      #region ICollection<KeyValuePair<string, E>> Members

      public void Add(KeyValuePair<string, E> item)
      {
        owner.Entries.Add(PdfString.FromString(item.Key), item.Value);
      }

      public void Clear()
      {
        owner.Entries.Clear();
      }

      /// <summary>
      /// Pair lookup is not supported; use TryGetValue and compare the value.
      /// </summary>
      public bool Contains(KeyValuePair<string, E> item) => throw new NotSupportedException();

      public bool ContainsKey(string key)
      {
        return owner.Entries.ContainsKey(PdfString.FromString(key));
      }

      public void CopyTo(KeyValuePair<string, E>[] array, int arrayIndex)
      {
        var dict = owner.Entries;
        // The caller must give an array with enough room from arrayIndex; there is no bounds
        // check.
        foreach (var kvp in dict)
          array[arrayIndex++] = new KeyValuePair<string, E>(kvp.Key.AsString(), kvp.Value);
      }

      #endregion

      #region IEnumerable<KeyValuePair<string, E>> Members

      public IEnumerator<KeyValuePair<string, E>> GetEnumerator()
      {
        return new KeyValueEnumerator(owner.Entries);
      }

      private class KeyValueEnumerator : IEnumerator<KeyValuePair<string, E>>
      {
        private IEnumerator<KeyValuePair<PdfString, E>> inner;

        public KeyValueEnumerator(IEnumerable<KeyValuePair<PdfString, E>> enm)
        {
          inner = enm.GetEnumerator();
        }

        public KeyValuePair<string, E> Current => current;

        object IEnumerator.Current => current;

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
          if (inner.MoveNext())
          {
            // Each key is turned into a string as the enumerator moves forward.
            current = new KeyValuePair<string, E>(inner.Current.Key.AsString(), inner.Current.Value);
            return true;
          }
          else
          {
            current = default;
            return false;
          }
        }

        public void Reset()
        {
          inner.Reset();
          current = default;
        }

        private KeyValuePair<string, E> current;
      }

      #endregion

      #region IEnumerable Members

      IEnumerator IEnumerable.GetEnumerator()
      {
        return new KeyValueEnumerator(owner.Entries);
      }

      #endregion

      #region IDictionary<string, E> Members

      public bool Remove(string key)
      {
        return owner.Entries.Remove(PdfString.FromString(key));
      }

      #endregion

      #region ICollection<KeyValuePair<string, E>> Members

      /// <summary>
      /// Removing a pair is not supported; use Remove(string).
      /// </summary>
      public bool Remove(KeyValuePair<string, E> item) => throw new NotSupportedException();

      #endregion

      #region IDictionary<string, E> Members

      public bool TryGetValue(string key, out E value)
      {
        return owner.Entries.TryGetValue(PdfString.FromString(key), out value);
      }

      #endregion
    }
  }
}
