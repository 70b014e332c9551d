/*
 * Wraps a PdfDict as an indirect PDF object and clones it for document merging. Cloning first
 * looks up mg, then registers an empty copy before filling it with cloned entries, which may be
 * filtered. Changed and Dict forward to the wrapped dictionary.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Spec
{
  /// <summary>
  ///   Represents an indirect object for the PDF dictionary.
  /// </summary>
  internal class PdfDictObject : PdfIndirectObject<PdfDict>, IPdfDict
  {
    public PdfDictObject() : this(new PdfDict())
    {
    }

    public PdfDictObject(PdfDict value) : base(value)
    {
    }

    private protected override PdfIndirectObject<PdfDict> CreateEmptyCopy(MergeDocumentsData mg)
      => new PdfDictObject(null);

    /// <summary>
    /// The copy is registered in mg before its entries are cloned. An entry that refers back to
    /// dio, directly or through a cycle, therefore resolves to di instead of recursing without end.
    /// </summary>
    internal static PdfDictObject CloneObject(PdfDictObject dio, MergeDocumentsData mg)
    {
      if (mg.TryGetMapping(dio, out var mapped))
      {
        return (PdfDictObject)mapped;
      }

      var di = (PdfDictObject)dio.CreateEmptyCopy(mg);

      mg.MapObject(dio, di);

      if (di != null)
      {
        di.Content = PdfDict.CloneEntries(dio.Content, mg);
      }

      return di;
    }

    /// <summary>
    /// If dio was already mapped, the earlier copy is returned unchanged and this filter is not
    /// applied to it.
    /// </summary>
    internal static PdfDictObject CloneObjectWhere(PdfDictObject dio, MergeDocumentsData mg, Func<PdfName, IPdfObject, bool> filter)
    {
      if (mg.TryGetMapping(dio, out var mapped))
      {
        return (PdfDictObject)mapped;
      }

      var di = (PdfDictObject)dio.CreateEmptyCopy(mg);

      mg.MapObject(dio, di);

      if (di != null)
      {
        di.Content = PdfDict.CloneEntriesWhere(dio.Content, mg, filter);
      }

      return di;
    }

    // -----------------------
    public bool Changed { get => Content.Changed; set => Content.Changed = value; }

    // -----------------------
    System.Collections.Generic.IDictionary<PdfName, IPdfObject> IPdfDict.Dict => Content;
    public PdfDict Dict => Content;
  }
}
