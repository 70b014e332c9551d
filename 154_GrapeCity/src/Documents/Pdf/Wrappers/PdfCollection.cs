/*
 * Keeps a typed list of PDF objects that is written out as a PDF array and records whether its
 * contents changed. The Collection overrides set a Changed flag on every mutation unless a
 * BeginUpdate/EndUpdate counter is nonzero, and the quiet add and remove methods and merge copying
 * rely on that counter. A single int packs the indirect, loaded, generated-ID and changed bits. An
 * inner adapter exposes the items as IList<IPdfObject> for IPdfArray.Array. Merging clones through
 * a MergeDocumentsData mapping, so a collection reached more than once is cloned only once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GrapeCity.Documents.Pdf.Writer;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Wrappers
{
  // Collection is serialized as array
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public abstract class PdfCollection<TItem> : Collection<TItem>, IPdfArray, IObservableCollectionEx where TItem : class, IPdfObject
  {
    /// <summary>
    /// Writes go through the owning collection, so change tracking applies. Incoming objects are
    /// cast to TItem, so an object of another type throws InvalidCastException.
    /// </summary>
    private class ObjectListAdapter : IList<IPdfObject>
    {
      public readonly PdfCollection<TItem> collection;

      public ObjectListAdapter(PdfCollection<TItem> a) => collection = a;

      int ICollection<IPdfObject>.Count => collection.Count;

      bool ICollection<IPdfObject>.IsReadOnly => false;

      IPdfObject IList<IPdfObject>.this[int index] 
      { get => collection[index]; set => collection[index] = (TItem)value; }

      int IList<IPdfObject>.IndexOf(IPdfObject a) => collection.IndexOf((TItem)a);
      void IList<IPdfObject>.Insert(int a, IPdfObject b) => collection.Insert(a, (TItem)b);
      void IList<IPdfObject>.RemoveAt(int a) => collection.RemoveAt(a);
      void ICollection<IPdfObject>.Add(IPdfObject a) => collection.Add((TItem)a);
      void ICollection<IPdfObject>.Clear() => collection.Clear();
      bool ICollection<IPdfObject>.Contains(IPdfObject a) => collection.Contains((TItem)a);
      /// <summary>
      /// Fills the array from index b upward in enumeration order, so the array must have Count
      /// free slots from b.
      /// </summary>
      void ICollection<IPdfObject>.CopyTo(IPdfObject[] a, int b)
      {
        foreach(var item in collection) {
          a[b++] = item;
        }
      }
      bool ICollection<IPdfObject>.Remove(IPdfObject a) => collection.Remove((TItem)a);
      IEnumerator<IPdfObject> IEnumerable<IPdfObject>.GetEnumerator() => collection.GetEnumerator();
      public IEnumerator GetEnumerator() => collection.GetEnumerator();
    }

    /// <summary>
    /// Bits 1, 2, 4 and 8. c_flgMax names the highest bit used here, 8.
    /// </summary>
    private protected const int c_flgIndirect = 1;
    private protected const int c_flgWasLoaded = c_flgIndirect << 1;
    private protected const int c_flgObjIDGenerated = c_flgWasLoaded << 1;
    private protected const int c_flgChanged = c_flgObjIDGenerated << 1;
    private protected const int c_flgMax = c_flgChanged;

    /// <summary>
    /// Nesting depth of BeginUpdate calls. While it is nonzero, InsertItem, RemoveItem, SetItem and
    /// ClearItems leave Changed alone.
    /// </summary>
    private int m_UpdateTimes;
    private ObjectListAdapter m_ArraySet;

    private protected int m_Flags;
    private protected PdfObjID m_ObjID;

    public PdfCollection()
    {
      m_ArraySet = new ObjectListAdapter(this);
    }

    /// <summary>
    /// Supplies the blank collection that CloneForMerge fills. If it returns null, the source is
    /// mapped to null and no items are copied.
    /// </summary>
    private protected abstract PdfCollection<TItem> CreateEmpty(MergeDocumentsData data);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected static C CreateCollection<C, T, TValue>(EldeRaDocument a, IPdfObject obj, bool c, bool async, Func<EldeRaDocument, TValue, T> d)
      where C : PdfCollection<T>, new() where T : class, IPdfObject where TValue : class, IPdfObject
    {
      return PdfResolveHelpers.ResolveCollection<C, T, TValue>(a, obj, c, async, () => new C(), d);
    }

    /// <summary>
    /// An existing value under name that is already a C is returned as is. Otherwise func receives
    /// whatever TryGetValue left in obj, and the result is stored with SetSilent so the next call
    /// finds it.
    /// </summary>
    private protected static C GetOrCreateCollection<C>(EldeRaDocument doc,
      IPdfDict dict, PdfName name, bool async,
      Func<EldeRaDocument, IPdfObject, bool, C> func) where C : PdfCollection<TItem>
    {
      if(dict.TryGetValue(name, out var obj)) {
        if(obj is C col) {
          return col;
        }
      }

      var res = func(doc, obj, async);
      dict.SetSilent(name, res);
      return res;
    }

    internal bool IsIndirect
    {
      get => m_Flags.GetFlag(c_flgIndirect);
      set => m_Flags.SetFlag(c_flgIndirect, value);
    }

    internal bool IsObjIDGenerated
    {
      get => m_Flags.GetFlag(c_flgObjIDGenerated);
      set => m_Flags.SetFlag(c_flgObjIDGenerated, value);
    }

    internal bool IsLoaded
    {
      get => m_Flags.GetFlag(c_flgWasLoaded);
      set => m_Flags.SetFlag(c_flgWasLoaded, value);
    }

    internal PdfObjID ObjectIdentifier { get => m_ObjID; set => m_ObjID = value; }

    /// <summary>
    /// The mapping is recorded before the items are copied. A cycle that leads back to this
    /// collection therefore resolves to res instead of recursing.
    /// </summary>
    internal virtual PdfCollection<TItem> CloneForMerge(MergeDocumentsData data)
    {
      if(data.TryGetMapping(this, out var cloned)) {
        return (PdfCollection<TItem>)cloned;
      }

      var res = CreateEmpty(data);
      data.MapObject(this, res);
      if(res != null) {
        res.CopyForMerge(this, data);
      }
      return res;
    }

    /// <summary>
    /// Items are added inside BeginUpdate/EndUpdate, so the copy does not get marked Changed. A
    /// clone that is null or not a TItem is dropped, which can leave fewer items than the source.
    /// </summary>
    private protected virtual void CopyForMerge(PdfCollection<TItem> a, MergeDocumentsData data)
    {
      IsIndirect = a.IsIndirect;
      m_ObjID = a.m_ObjID;
      BeginUpdate();
      foreach(TItem t in a) {
        TItem col = t.CloneForMerge(data) as TItem;
        if(col != null) {
          Add(col);
        }
      }
      EndUpdate();
    }

    /// <summary>
    /// Counts as empty only when the collection was never loaded and has no items. A loaded
    /// collection with zero items is not empty.
    /// </summary>
    private protected virtual bool Empty => !IsLoaded && !(Count > 0);

    private protected virtual void Write(PdfStreamWriterBase a)
    {
      a.BeginArray();
      using(var e = GetEnumerator()) {
        while(e.MoveNext()) {
          var t = e.Current;
          // Items the document declines to write are skipped, so the written array can be shorter
          // than Count.
          if(!a.Doc.ShouldWriteObject(t)) continue;
          a.Write(t);
        }
      }
      a.EndArray();
    }

    protected override void ClearItems()
    {
      var count = Count;
      base.ClearItems();
      // Changed is set only if something was actually removed. Clearing an already empty
      // collection leaves it untouched.
      if(count != Count && !IsUpdating()) {
        Changed = true;
      }
    }

    protected override void InsertItem(int index, TItem item)
    {
      base.InsertItem(index, item);
      if(!IsUpdating()) {
        Changed = true;
      }
    }

    protected override void RemoveItem(int index)
    {
      base.RemoveItem(index);
      if(!IsUpdating()) {
        Changed = true;
      }
    }

    protected override void SetItem(int index, TItem item)
    {
      base.SetItem(index, item);
      if(!IsUpdating()) {
        Changed = true;
      }
    }

    /// <summary>
    /// base.Remove still runs the RemoveItem override, but the raised counter keeps Changed from
    /// being set. The same holds for AddQuietly.
    /// </summary>
    internal void RemoveQuietly(TItem item)
    {
      BeginUpdate();
      base.Remove(item);
      EndUpdate();
    }

    internal void AddQuietly(TItem item)
    {
      BeginUpdate();
      base.Add(item);
      EndUpdate();
    }

    /// <summary>
    /// Relies on Items being a List&lt;TItem&gt;, as Collection&lt;T&gt;'s parameterless
    /// constructor creates. Sorting bypasses SetItem, so Changed is set explicitly even if the
    /// order did not change.
    /// </summary>
    public void Sort(Comparison<TItem> comparison)
    {
      ((List<TItem>)Items).Sort(comparison);
      Changed = true;
    }

    public void Sort(IComparer<TItem> comparer)
    {
      ((List<TItem>)Items).Sort(comparer);
      Changed = true;
    }

    public void Sort(int index, int count, IComparer<TItem> comparer)
    {
      ((List<TItem>)Items).Sort(index, count, comparer);
      Changed = true;
    }

    public void AddRange(IEnumerable<TItem> items)
    {
      foreach(var item in items) {
        Add(item);
      }
    }

    /// <summary>
    /// Each element is cast to TItem by the foreach, so a foreign element throws
    /// InvalidCastException after the earlier ones are already added.
    /// </summary>
    public void AddRange(IEnumerable items)
    {
      foreach(TItem item in items) {
        Add(item);
      }
    }

    public override string ToString() => PdfResolveHelpers.Describe(this);

    /// <summary>
    /// Calls nest. Each BeginUpdate needs a matching EndUpdate, and changes are silenced until the
    /// count returns to zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void BeginUpdate() => m_UpdateTimes++;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void EndUpdate() => m_UpdateTimes--;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public bool IsUpdating() => m_UpdateTimes != 0;

    public bool Changed
    {
      get => m_Flags.GetFlag(c_flgChanged);
      set => m_Flags.SetFlag(c_flgChanged, value);
    }

    bool IPdfObject.Indirect => IsIndirect;

    PdfObjID IPdfObject.ObjID { get => ObjectIdentifier; set => ObjectIdentifier = value; }
    bool IPdfObject.WasLoaded { get => IsLoaded; set => IsLoaded = value; }

    bool IPdfObject.ObjIDGenerated { get => IsObjIDGenerated; set => IsObjIDGenerated = value; }

    bool IPdfObject.Empty => Empty;

    int IPdfObject.DocID => int.MaxValue;

    bool IPdfObject.IsContentChanged(EldeRaDocument a) => ((IPdfArray)this).NeedsRewrite(a);

    void IPdfObject.ResetContentChanged(EldeRaDocument a) => ((IPdfArray)this).RemoveForeignItems(a);

    IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data) => CloneForMerge(data);

    void IPdfObject.Write(PdfStreamWriterBase a) => Write(a);

    /// <summary>
    /// Writes the array body framed as an indirect object under m_ObjID.
    /// </summary>
    void IPdfObject.WriteIndirectObject(PdfDocStreamWriter a)
    {
      a.BeginObj(m_ObjID, true);
      Write(a);
      a.EndObj();
    }
    IList<IPdfObject> IPdfArray.Array => m_ArraySet;
    bool IPdfArray.IsCollection => true;
  }
}
