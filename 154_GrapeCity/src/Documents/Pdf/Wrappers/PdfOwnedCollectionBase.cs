/*
 * A collection that keeps a reference to the PDF object owning it. The factory helpers set that
 * owner before the collection is resolved and filled. A merge copy points at the clone of the
 * source's owner, taken from the merge mapping.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Runtime.CompilerServices;
namespace GrapeCity.Documents.Pdf.Wrappers
{
  public abstract class PdfOwnedCollectionBase<TItem> : PdfCollection<TItem>, IOwnedObject
    where TItem : class, IPdfObject
  {
    IPdfObject m_OwnerRef;

    private protected override void CopyForMerge(PdfCollection<TItem> otherTmp, MergeDocumentsData data)
    {
      var other = (PdfOwnedCollectionBase<TItem>)otherTmp;
      // Takes the merge counterpart of the source's owner from the mapping before the items are
      // copied.
      data.TryGetMappedObject(other.m_OwnerRef, out m_OwnerRef);
      base.CopyForMerge(otherTmp, data);
    }

    /// <summary>
    /// The factory sets the owner on each new C before ResolveCollection fills it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected static C CreateOwnedCollection<C, T, TValue, TParam>(EldeRaDocument doc,
      IPdfObject obj, TParam param, bool b, bool async, Func<EldeRaDocument, TValue, T> e)
      where C : PdfOwnedCollectionBase<T>, new() 
      where T : class, IPdfObject 
      where TValue : class, IPdfObject 
      where TParam : class, IPdfObject
    {
      return PdfResolveHelpers.ResolveCollection<C, T, TValue>(doc, obj, b, async, () =>
      {
        var res = new C();
        res.SetOwner(param);
        return res;
      }, e);
    }

    /// <summary>
    /// Caches just like GetOrCreateCollection, and also passes param to func so it can become the
    /// owner.
    /// </summary>
    private protected static C GetOrCreateOwnedCollection<C, TParam>(EldeRaDocument doc,
      IPdfDict dict, PdfName name, TParam param, bool async,
      Func<EldeRaDocument, IPdfObject, TParam, bool, C> func) where C : PdfOwnedCollectionBase<TItem>
    {
      if(dict.TryGetValue(name, out var obj)) {
        if(obj is C col) {
          return col;
        }
      }

      var res = func(doc, obj, param, async);
      dict.SetSilent(name, res);
      return res;
    }

    /// <summary>
    /// Overridable hook. The Owner setter calls it only when the reference actually changes.
    /// </summary>
    protected virtual void SetOwner(IPdfObject value)
    {
      m_OwnerRef = value;
    }

    public IPdfObject Owner
    {
      get => m_OwnerRef;
      internal set
      {
        if(m_OwnerRef == value) return;
        SetOwner(value);
      }
    }

    /// <summary>
    /// A non-null value that is not an IPdfObject throws InvalidCastException.
    /// </summary>
    object IOwnedObject.Owner { get => Owner; set => Owner = (IPdfObject)value; }
  }
}
