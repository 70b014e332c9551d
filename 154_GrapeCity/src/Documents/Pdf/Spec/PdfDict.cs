/*
 * Models a PDF dictionary as a map from PdfName to IPdfObject that acts as a direct, inline PDF
 * object. Its IPdfObject members report it as non-indirect with an empty object id. Writing emits
 * each entry between dictionary begin and end markers. Merging builds a new dictionary whose
 * values are each cloned with the same MergeDocumentsData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Spec
{
  /// <summary>
  ///   Represents a PDF dictionary object.
  /// </summary>
  public class PdfDict : Dictionary<PdfName, IPdfObject>, IPdfDict
  {
    public PdfDict()
    {
    }

    public PdfDict(PdfName pn, IPdfObject po)
    {
      this.Set(pn, po);
    }

    public PdfDict(PdfName pn1, IPdfObject po1, PdfName pn2, IPdfObject po2)
    {
      this.Set(pn1, po1);
      this.Set(pn2, po2);
    }

    public PdfDict(PdfName pn1, IPdfObject po1, PdfName pn2, IPdfObject po2, PdfName pn3, IPdfObject po3)
    {
      this.Set(pn1, po1);
      this.Set(pn2, po2);
      this.Set(pn3, po3);
    }

    #region flags

    /// <summary>
    /// Bit masks within m_Flags: WasLoaded is 1 and Changed is 2, and c_flgMax names the highest
    /// bit defined here, which is 2.
    /// </summary>
    private protected const int c_flgWasLoaded = 1 << 0;
    private protected const int c_flgChanged = 1 << 1;

    private protected const int c_flgMax = c_flgChanged;

    /// <summary>
    /// Shared flag word, kept private protected so derived types in this assembly can read and set
    /// the same bits.
    /// </summary>
    private protected int m_Flags;

    internal bool WasLoadedFlag
    {
      get => m_Flags.GetBit(c_flgWasLoaded);
      set => m_Flags.SetBit(c_flgWasLoaded, value);
    }

    /// <summary>
    ///   The content of this dictionary changed.
    /// </summary>
    public bool Changed
    {
      get => m_Flags.GetBit(c_flgChanged);
      set => m_Flags.SetBit(c_flgChanged, value);
    }

    #endregion

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal PdfDict CloneDict(MergeDocumentsData mg)
    {
      return CloneEntries(this, mg);
    }

    /// <summary>
    /// Builds a fresh PdfDict instead of sharing values: each value is replaced by its
    /// CloneForMerge result, so indirect values pass through the merge mapping held in mg. Keys are
    /// unique in src, so Add never meets a duplicate.
    /// </summary>
    internal static PdfDict CloneEntries(IDictionary<PdfName, IPdfObject> src, MergeDocumentsData mg)
    {
      var d = new PdfDict();

      foreach (var e in src)
      {
        d.Add(e.Key, e.Value.CloneForMerge(mg));
      }

      return d;
    }

    /// <summary>
    /// Works like CloneEntries, but only entries for which filter returns true are cloned, and
    /// rejected values are never passed to CloneForMerge.
    /// </summary>
    internal static PdfDict CloneEntriesWhere(IDictionary<PdfName, IPdfObject> src, MergeDocumentsData mg, Func<PdfName, IPdfObject, bool> filter)
    {
      var d = new PdfDict();

      foreach (var e in src)
      {
        if (filter(e.Key, e.Value))
        {
          d.Add(e.Key, e.Value.CloneForMerge(mg));
        }
      }

      return d;
    }

    bool IPdfObject.Indirect => false;

    /// <summary>
    /// A direct dictionary has no object number, so the getter always yields Empty and any assigned
    /// value is discarded.
    /// </summary>
    PdfObjID IPdfObject.ObjID { get => PdfObjID.Empty; set { } }

    // --------------------------------
    bool IPdfObject.WasLoaded { get => WasLoadedFlag; set => WasLoadedFlag = value; }

    bool IPdfObject.ObjIDGenerated
    {
      get => true;
      set
      {
      }
    }

    bool IPdfObject.Empty => false;

    int IPdfObject.DocID => int.MaxValue;

    bool IPdfObject.IsContentChanged(EldeRaDocument d) => this.HasExternalChanges(d);

    void IPdfObject.ResetContentChanged(EldeRaDocument d) => this.RemoveForeignReferences(d);

    IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData mg) => CloneDict(mg);

    void IPdfObject.Write(PdfStreamWriterBase sw) => WriteEntries(sw);
    /// <summary>
    /// A direct dictionary is only written inline through Write, never as a standalone numbered
    /// object.
    /// </summary>
    void IPdfObject.WriteIndirectObject(PdfDocStreamWriter sw) => throw new InvalidOperationException();

    // ---------------------------
    IDictionary<PdfName, IPdfObject> IPdfDict.Dict => this;

    public override string ToString() => "PDF Dictionary of " + Count + " element(s)";


    internal void WriteEntries(PdfStreamWriterBase sw)
    {
      sw.BeginDict();
      foreach (var e in this)
      {
        sw.AddDictEntry(e.Key, e.Value);
      }
      sw.EndDict();
    }
  }
}
